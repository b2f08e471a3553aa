/*
 * Groups static helpers used across the program: combo and list box persistence in text files,
 * lenient number and date conversions, process control through Process and a user32 SendMessage
 * import, a timestamped log with count-based rotation, and lookups in an INI-style file. The INI
 * helpers share m_IniFileName, which stays empty until ConfigIniFile succeeds, and each lookup
 * reopens and scans the file. SafeCopy and SafeRead turn loosely typed cell values into typed
 * ones, and SafeRead feeds the literals MyExcel writes.
 */
using System;
using System.Windows.Forms;
using System.IO;
using System.Data.OleDb;
using System.Text;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Fendatra
{
    class Tools
    {

        // pour prendre la main sur une autre application
        [DllImport("user32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]

        public static extern int SendMessage(IntPtr hWnd, int msg, int wParam, int lParam);
        // trucs divers

        // Save the contents of a ComboBox 
        public static int SaveComboBox(ComboBox ItemsList, String FileName)
        {
            // Writes each item's ToString on its own line, replacing any existing file, and
            // returns the item count; LoadComboBox reads such a file back, with items returning as
            // strings.
            int count = 0;
            StreamWriter output = new StreamWriter(FileName);
            foreach (Object o in ItemsList.Items)
            {
                output.WriteLine(o.ToString());
                count++;
            }
            output.Close();
            return count;
        }


        // Load a text file  into a combo box
        public static int LoadComboBox(ComboBox ItemsList, String FileName)
        {
            // Appends to the existing items without clearing them, so loading twice doubles the
            // list; the count is of lines added, and an error part-way keeps the lines already
            // added.
            int count = 0;
            try
            {
                StreamReader input = new StreamReader(FileName);
                String s;
                do
                {
                    s = input.ReadLine();
                    if (s != null)
                    {
                        ItemsList.Items.Add(s);
                        count++;
                    }

                } while (s != null);
                input.Close();

            }
            catch
            {
                // no file would occur on first use
            }
            return count;
        }

        /// <summary>
        /// Same as LoadComboBox for a ListBox: a missing file is silently ignored and 0 lines are
        /// loaded.
        /// </summary>
        public static int LoadListBox(ListBox ItemsList, String FileName)
        {
            int count = 0;
            try
            {
                StreamReader input = new StreamReader(FileName);
                String s;
                do
                {
                    s = input.ReadLine();
                    if (s != null)
                    {
                        ItemsList.Items.Add(s);
                        count++;
                    }

                } while (s != null);
                input.Close();

            }
            catch
            {
                // no file would occur on first use
            }
            return count;
        }

        /// <summary>
        /// Gives 0 for text that is not a whole number in Int32 range, such as "12a" or
        /// "3000000000"; a null string also gives 0 through Convert.
        /// </summary>
        public static int ConvToInt(String str)
        {
            int v = 0;
            try
            {
                v = Convert.ToInt32(str);
            }
            catch
            {
            }
            return v;
        }

        /// <summary>
        /// Strips ',', '.' and spaces from both ends and removes "m3" before splitting: "1.250 m3"
        /// becomes "1.250 ", splits into "1" and "250 " and joins to 1250, while a second
        /// separator, as in "1 250.5", survives and gives 0.
        /// </summary>
        public static int ConvM3ToInt(String str)
        {
            Char[] delimiters = new Char[] { ',', '.', ' ' };
            String[] values = null;
            String Txt = " ,.:";
            Char[] delimiters2 = Txt.ToCharArray();
            String str1 = str.Trim(delimiters);
            String str2 = str1.Replace("m3", "");
            // Each pass overwrites values, so only the last one counts; its limit of two parts
            // means that only the first separator is removed.
            for (Int32 i = 1; i < 3; i++)
            {
                values = str2.Split(delimiters2, i);
            }
            // With no separator left after trimming, the split gives a single part.
            return ConvToInt(String.Concat(values));
        }

        /// <summary>
        /// DEBUG
        /// </summary>
        public static string Buf2String(byte[] Buf)
        {
            // Uppercase hex without padding, each byte followed by a space: {0x0A, 0xFF} gives "A
            // FF ".
            string S = "";
            foreach (byte b in Buf)
            {
                S += b.ToString("X") + " ";
            }
            return (S);
        }

        /// <summary>
        /// The first Len bytes.
        /// </summary>
        public static string Buf2String(byte[] Buf, int Len)
        {
            // A Len of zero or less gives an empty string, and a Len past the end of the buffer
            // gives all of it.
            string S = "";
            foreach (byte b in Buf)
            {
                if (Len-- <= 0) break;
                S += b.ToString("X") + " ";
            }
            return (S);
        }

        /// <summary>
        /// send a signal to a process
        /// </summary>
        /// <returns>0 is Ok</returns>
        public static int SendSignalToProcess(String ProcName1, String ProcName2, int Option)
        {

            // Matches by case-sensitive substring of either name and acts only on the first match
            // in enumeration order. It returns 0 on that match, even for an Option outside 0–3,
            // which sends nothing, and 1 when no process matches.
            Process[] localByName = Process.GetProcesses();

            foreach (Process p in localByName)
            {
                String ProcName = p.ProcessName;

                if (ProcName.Contains(ProcName1) || ProcName.Contains(ProcName2))
                {
                    IntPtr IP = p.MainWindowHandle;
                    switch (Option)
                    {
                        case 0:
                            SendMessage(IP, 0x112, 0xF060, 0); //Close
                            break;
                        case 1:
                            SendMessage(IP, 0x112, 0xF020, 0); //Minimize
                            break;
                        case 2:
                            SendMessage(IP, 0x112, 0xF030, 0); //Maximize
                            break;
                        case 3:
                            SendMessage(IP, 0x112, 0xF120, 0); //RESTORE
                            break;
                    }
                    return (0);
                }
            }
            return (1);

        }

        /// <summary>
        /// lance un process
        /// </summary>
        public static void Launcher(String FileName)
        {
            // Any failure from Process.Start becomes a message box instead of an exception.
            try
            {
                Process.Start(FileName);
            }
            catch
            {
                MessageBox.Show("Cannot start " + FileName);
            }
        }


        /// <summary>
        /// tente de tuer un process
        /// </summary>
        public static void Killer(String ProcessName)
        {
            // Only the first process of that name is asked to close through its main window, and
            // the process may decline; nothing happens when none is found.
            Process[] localByName = Process.GetProcessesByName(ProcessName);

            if (localByName.Length > 0)
            {
                int ID = localByName[0].Id;
                Process myProc = Process.GetProcessById(ID);
                myProc.CloseMainWindow();
            }
        }


        public static bool IsStarted(String ProcessName)
        {
            Process[] localByName = Process.GetProcessesByName(ProcessName);
            if (localByName.Length > 0)
            {
                return true;
            }
            return false;

        }


        public static bool IsAlreadyStarted()
        {

            // FriendlyName is the executable's file name, so ".exe" is removed to match process
            // names; more than one match means another copy is running besides this one.
            String ProcessName = System.AppDomain.CurrentDomain.FriendlyName;
            ProcessName = ProcessName.Replace(".exe", "");

            Process[] localByName = Process.GetProcessesByName(ProcessName);
            if (localByName.Length > 1)
            {
                return true;
            }
            return false;

        }

        /// <summary>
        /// Writes to a fixed path through MyLog, whose errors are swallowed, so a missing folder
        /// leaves no log and raises nothing.
        /// </summary>
        public static void DebugLog(String txt)
        {
            MyLog(txt, @"C:\Temp\debuglog.txt");
        }

        /// <summary>
        /// Rotation threshold for MyBackup; m_ErrCount counts calls to MyError.
        /// </summary>
        static int m_MaxLogCount = 2000;
        static int m_ErrCount = 0;

        /// <summary>
        /// Counts calls through the caller's Count. When Count was already above m_MaxLogCount, it
        /// resets Count, increments FileNum, copies FileName to a numbered name and deletes the
        /// original. Starting from Count 0, the 2002nd call rotates, and with FileNum 0, log.txt is
        /// copied to log1.txt.
        /// </summary>
        public static void MyBackup(String FileName, ref int Count, ref int FileNum)
        {
            String NewFile;
            if (Count++ > m_MaxLogCount)
            {
                Count = 0;
                FileNum++;
                NewFile = FileName;
                NewFile = NewFile.Replace(".txt", FileNum.ToString() + ".txt");
                try
                {
                    File.Copy(FileName, NewFile, true);
                }
                catch
                {
                    MessageBox.Show("Cannot copy file" + FileName + " to " + NewFile);
                }
                try
                {
                    File.Delete(FileName);
                }
                catch
                {
                    MessageBox.Show("Cannot delete file" + FileName);
                }
            }
        }

        /// <summary>
        /// Each line is the long time string followed directly by the message, without a separator
        /// or date, and ends in CRLF; any failure to create or write is ignored.
        /// </summary>
        public static void MyLog(String strLogMessage, String FileName)
        {
            try
            {
                if (File.Exists(FileName) == false)
                {
                    FileStream fs = File.Create(FileName);
                    if (fs != null)
                    {
                        fs.Close();
                    }
                }
                StreamWriter output =
                    File.AppendText(FileName);
                if (output != null)
                {
                    String save = DateTime.Now.ToLongTimeString() + strLogMessage;
                    save += "\r\n";
                    output.Write(save);
                    output.Flush();
                    output.Close();
                }
            }
            catch
            {
            }
        }
        public static void MyError(int Num, String Str)
        {
            m_ErrCount++;
            DebugLog(Num.ToString() + " : " + Str);
            MessageBox.Show(Str);
        }

        /// <summary>
        /// Lowercases everything, then capitalizes only the first character: "hELLO wORLD" gives
        /// "Hello world".
        /// </summary>
        public static String FirstLetterUpper(String str)
        {
            if (str == null) return null;
            if (str == "") return str;
            str = str.ToLower();

            Char[] chars = str.ToCharArray();
            chars[0] = Char.ToUpper(chars[0]);
            return new String(chars);
        }


        /// <summary>
        /// Shows the missing-file message only when Verbose is set; the one-argument overload stays
        /// silent.
        /// </summary>
        public static bool ToolFileExist(String FileName, bool Verbose)
        {
            if (File.Exists(FileName) == false)
            {
                if (Verbose) MessageBox.Show("Le fichier " + FileName + " n'existe pas");
                return false;
            }
            return true;
        }


        public static bool ToolFileExist(String FileName)
        {
            return (ToolFileExist(FileName, false));
        }


        /// <summary>
        /// Set only by a successful ConfigIniFile; while it is empty, ParamIniFile returns "" and
        /// IntParamIniFile returns 0 without touching the disk.
        /// </summary>
        static String m_IniFileName = "";

        /// <summary>
        /// Returns 1 and keeps the previous file when FileName does not exist, else 0.
        /// </summary>
        public static int ConfigIniFile(String FileName, bool Verbose)
        {
            if (ToolFileExist(FileName, Verbose) == false)
            {
                return 1;
            }
            m_IniFileName = FileName;
            return 0;
        }

        public static int ConfigIniFile()
        {
            return 0;
        }

        /// <summary>
        /// Joins the four [Connection] values as semicolon-terminated pairs; a missing key leaves
        /// its pair empty, as in "Database= ;".
        /// </summary>
        public static String ParamIniConnexionString()
        {
            String S1 = "Database= " + ParamIniFile("Connection", "Database");
            String S2 = "Data Source = " + ParamIniFile("Connection", "Source");
            String S3 = "User Id = " + ParamIniFile("Connection", "User");
            String S4 = "Password = " + ParamIniFile("Connection", "Password");
            return (S1 + ";" + S2 + ";" + S3 + ";" + S4 + ";");
        }

        /// <summary>
        /// The data source is relative, so it resolves against the process's current directory.
        /// </summary>
        public static string YodaConnexionString()
        {
            string S = "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=.\\yoda.mdb;";
            return (S);
        }

        /// <summary>
        /// Returns the first value whose section and key match without regard to case; the value
        /// keeps its case and is trimmed, and "" means not found. Any line containing a bracket
        /// sets the section to the untrimmed text between the first two brackets, so "[ Connection
        /// ]" never matches "Connection". Key lines split at the first '=', so a value may itself
        /// contain '='.
        /// </summary>
        public static String ParamIniFile(String MySection, String MyKey)
        {
            if (m_IniFileName == "") return "";
            StreamReader sr = new StreamReader(m_IniFileName);
            string line;
            String Section = "";
            String[] Ts;
            String Key = "";
            String Valeur = "";
            MySection = MySection.ToUpper();
            MyKey = MyKey.ToUpper();

            while ((line = sr.ReadLine()) != null)
            {
                Ts = line.Split('[', ']');
                if (Ts.Length > 1)
                {
                    Section = Ts[1].ToUpper();
                    continue;
                }
                Ts = line.Split(new char[] { '=' }, 2);
                if (Ts.Length > 1)
                {
                    Key = Ts[0].ToUpper();
                    Key = Key.Trim();
                    if (Section == MySection && Key == MyKey)
                    {
                        Valeur = Ts[1];
                        Valeur = Valeur.Trim();
                        break;
                    }
                }
            }
            sr.Close();
            return Valeur;
        }

        /// <summary>
        /// Gives 0 when no file is configured, when the key is missing or empty, or when its value
        /// is not an Int32.
        /// </summary>
        public static int IntParamIniFile(String MySection, String MyKey)
        {

            if (m_IniFileName == "") return 0;
            int iRet = 0;

            String Valeur = ParamIniFile(MySection, MyKey);
            try
            {
                if (Valeur.Length > 0)
                    iRet = Convert.ToInt32(Valeur);
            }
            catch
            {
                iRet = 0;
            }
            return (iRet);
        }

        public static String Reverse(String str)
        {
            int i;
            int Len = str.Length;
            StringBuilder stb = new StringBuilder();

            for (i = 0; i < Len; i++)
                stb.Append(str[(Len - i - 1)]);

            return (stb.ToString());
        }

        public static bool MyQuestion(Form MyForm, String question)
        {
            if (MessageBox.Show(MyForm, question, "Question",
           MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
            {
                return (true);
            }
            else
            {
                return (false);
            }
        }

        /// <summary>
        /// Writes the date as yyyy-MM-dd, the form DateSQLToSharp reads back and SafeReadAll quotes
        /// for export.
        /// </summary>
        static public String DateSharpToSQL(DateTime Date)
        {
            return (Date.ToString("yyyy-MM-dd"));
        }
        /// <summary>
        /// Takes digits at the fixed positions 0–3, 5–6 and 8–9 without checking the separators, so
        /// any time part is ignored; a short or non-numeric string shows a message and returns the
        /// current date and time.
        /// </summary>
        static public DateTime DateSQLToSharp(String sDate)
        {
            //2007-08-07T00:00:00.0000000
            DateTime DT;
            DT = new DateTime();
            try
            {
                String yyyy = sDate.Substring(0, 4);
                String mm = sDate.Substring(5, 2);
                String dd = sDate.Substring(8, 2);
                DT = new DateTime(Convert.ToInt32(yyyy), Convert.ToInt32(mm), Convert.ToInt32(dd));
            }
            catch
            {
                MessageBox.Show("eeruer dans le format de date " + sDate);
                DT = DateTime.Now;

            }

            return (DT);
        }

        /// <summary>
        /// Replaces straight single quotes, double quotes and the typographic apostrophe with
        /// spaces, keeping the length, so the text can sit inside a quoted SQL literal.
        /// </summary>
        public static String StringSQL(String str)
        {
            str = str.Replace('\'', ' ');
            str = str.Replace('"', ' ');
            str = str.Replace('’', ' ');
            return str;
        }
    }


    /// <summary>
    /// Each method assigns through ref only when the object has a handled type; otherwise the
    /// target keeps its value.
    /// </summary>
    public static class SafeCopy
    {
        public static void DateTime(ref DateTime dt, Object MyObj)
        {
            if (MyObj is DateTime)
            {
                dt = (DateTime)MyObj;
            }
        }
        public static void String(ref String st, Object MyObj)
        {
            if (MyObj is String)
            {
                st = (String)MyObj;
                st = st.Replace('\'', ' ');
            }
        }
        /// <summary>
        /// Convert.ToInt32 rounds a double to the nearest integer with ties to even, so 2.5 gives 2
        /// and 3.5 gives 4.
        /// </summary>
        public static void Int(ref int num, Object MyObj)
        {
            if (MyObj is int)
            {
                num = (int)MyObj;
            }
            if (MyObj is String)
            {
                num = Convert.ToInt32(MyObj);
            }
            if (MyObj is UInt32)
            {
                num = Convert.ToInt32(MyObj);
            }
            if (MyObj is double)
            {
                num = Convert.ToInt32(MyObj);
            }

        }
    }
    /// <summary>
    /// Returns a default instead of the value when the type differs: DateTime() for non-dates, ""
    /// for non-strings and 0 for other types.
    /// </summary>
    public static class SafeRead
    {
        public static DateTime DateTime(Object MyObj)
        {
            if (MyObj is DateTime)
            {
                return ((DateTime)MyObj);
            }
            return (new DateTime());
        }
        public static String String(Object MyObj)
        {
            if (MyObj is String)
            {
                String S = (String)MyObj;
                S = S.Replace('\'', ' ');
                return (S);
            }
            return ("");
        }
        /// <summary>
        /// Unlike SafeCopy.Int, strings and doubles give 0 here; under the default unchecked
        /// context a UInt32 above Int32.MaxValue wraps negative, so 4294967295 gives -1.
        /// </summary>
        public static int Int(Object MyObj)
        {
            if (MyObj is int)
            {
                return ((int)MyObj);
            }
            if (MyObj is UInt32)
            {
                return ((int)(UInt32)MyObj);
            }
            return (0);
        }

    }
}
