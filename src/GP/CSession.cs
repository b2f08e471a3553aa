/*
 * Keeps up to ten section, key and value settings in memory, filled from an INI-style file by
 * Open, changed through Set and written back by Save, with sections and keys matched without
 * regard to case. CSession holds the CParam entries in insertion order and remembers the last file
 * opened or saved. DateHasChanged saves to that file after storing today's date under [Session].
 */
using System;
using System.IO;

namespace GP
{
    class CParam
    {
        String m_section;
        String m_key;
        String m_value;

        /// <summary>
        /// Section and key compare without case: Set stores them upper-cased.
        /// </summary>
        public Boolean Equals(String s, String k)
        {
            s = s.ToUpper();
            k = k.ToUpper();
            if (m_section.Equals(s) == false)
            {
                return (false);
            }
            if (m_key.Equals(k) == false)
            {
                return (false);
            }
            return (true);
        }
        public void Set(String s, String k, String v)
        {
            m_section = s.ToUpper();
            m_key = k.ToUpper();
            m_value = v;
        }
        public String GetValue()
        {
            return (m_value);
        }
        public void SetValue(String str)
        {
            m_value = str;
        }
        public String GetSection()
        {
            return (m_section);
        }
        /// <summary>
        /// Gives the line Save writes, with the key upper-cased: Set("Session","date","x") yields
        /// DATE=x.
        /// </summary>
        public override String ToString()
        {
            return (m_key + "=" + m_value);
        }
    }

    class CSession
    {
        /// <summary>
        /// Fixed capacity: Add refuses entries past ten, and Open drops them without notice.
        /// </summary>
        private const int MAX_PARAMS = 10;
        CParam[] MyParams = new CParam[MAX_PARAMS];
        int PCount = 0;
        String m_FileName = "";

        /// <summary>
        /// Adds every key line to the entries already held, without clearing them or checking
        /// duplicates, so for a key read twice Get returns the first value. Returns 1 for an empty
        /// name, 2 for a missing file and 0 otherwise, and records the name only on success.
        /// </summary>
        public int Open(String Name)
        {
            if (Name == "") return 1;
            if (File.Exists(Name) == false)
            {
                return 2;
            }

            StreamReader sr = new StreamReader(Name);
            string line;
            String Section = "";
            String[] Ts;
            String Key = "";
            String Valeur = "";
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
                    Valeur = Ts[1];
                    Valeur = Valeur.Trim();
                    Add(Section, Key, Valeur);
                }
            }
            sr.Close();
            m_FileName = Name;
            return 0;
        }

        /// <summary>
        /// Writes a section header whenever an entry's section differs from the previous entry's,
        /// so a section whose entries are not adjacent gets more than one header.
        /// </summary>
        public int Save(String Name)
        {
            if (Name == "") return 1;
           
                StreamWriter sw = new StreamWriter(Name);
                String LastSect = "";
                for (int i = 0; i < PCount; i++)
                {
                    CParam C = MyParams[i];
                    String NewSect = C.GetSection();
                    if (NewSect.Equals(LastSect) == false)
                    {
                        sw.WriteLine("[" + NewSect + "]");
                        LastSect = NewSect;
                    }
                    sw.WriteLine(C.ToString());
                }
                sw.Close();
                m_FileName = Name;
                return 0;
        }

        public int Add(String s, String k, String v)
        {
            if (PCount >= MAX_PARAMS)
            {
                return 1;
            }
            CParam P = new CParam();
            P.Set(s, k, v);
            MyParams[PCount++] = P;
            return 0;
        }

        /// <summary>
        /// Linear search that returns the first matching entry, or null.
        /// </summary>
        public CParam Get(String s, String k)
        {
            for (int i = 0; i < PCount; i++)
            {
                if ((MyParams[i]).Equals(s, k))
                {
                    return (MyParams[i]);
                }
            }
            return (null);
        }
        /// <summary>
        /// null means no such entry, which is distinct from a stored empty value.
        /// </summary>
        public String GetValue(String s, String k)
        {
            CParam P = Get(s, k);
            if (P == null)
            {
                return null;
            }
            return (P.GetValue());
        }
        public int Set(String s, String k, String v)
        {
            CParam P = Get(s, k);
            if (P == null)
            {
                // 1 when the table is full and nothing is stored.
                return Add(s, k, v);
            }
            P.SetValue(v);
            return 0;
        }

        /// <summary>
        /// Returns true and saves today's short date, in the current culture's format, when
        /// [Session] date is absent or differs; the comparison is of text. With no file opened or
        /// saved yet, Save gets an empty name and writes nothing, yet true is still returned.
        /// </summary>
        public bool DateHasChanged()
        {
            String date = DateTime.Now.ToShortDateString();

            String Old = GetValue("Session", "date");
            if (Old != null)
            {
                if (Old.Equals(date) == true)
                {
                    return (false);
                }
            }
            Set("Session", "date", date);
            Save(m_FileName);
            return (true);
        }
    }
}
