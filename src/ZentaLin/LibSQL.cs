using System;
using System.Data;
using System.Data.OleDb;
using System.Windows.Forms;
using System.Globalization;

namespace ZentaLin
{
    /// <summary>
    /// Accès à la base de données via OleDb.
    /// </summary>
    public class LibSQL
    {
        private DataSet objDataset1=new DataSet();
        private string m_ConnectionStr="";
        private OleDbConnection m_Connection=new OleDbConnection();
        private OleDbDataAdapter dataAdapter = new OleDbDataAdapter();
        private string m_ErrorMsg;

        /// <summary>
        /// chaine de connection
        /// </summary>
        /// <param name="str"></param>
        public void SetConnexionString(string str)
        {
            // Call this before Open. Open and the command methods use the connection built here,
            // while LoadTable connects with the string itself.
            m_ConnectionStr=str;
            m_Connection=new OleDbConnection(m_ConnectionStr);
        }
        public string ErrorMsg
        {
            get { return m_ErrorMsg;}
            set { m_ErrorMsg = value;}
        }
        /// <summary>
        /// connexion a DB
        /// </summary>
        /// <returns>
        /// 0 si succes
        /// 1 si echec
        /// 2 si déja ouvert
        /// </returns>
        public int Open()
        {
            // Only the Open state returns 2. Any other state goes on to attempt
            // m_Connection.Open().
            if (m_Connection.State == ConnectionState.Open)
            {
                return 2;
            }
            int Result = 0;

            try
            {
                m_Connection.Open();
            }
            catch (System.Exception e)
            {
                // The caller gets 1 and reads the reason from ErrorMsg. No message box is shown
                // here.
                m_ErrorMsg=e.Message;
                Result = 1;
            }
            return Result;
        }
        /// <summary>
        /// deconnexion
        /// </summary>
        public void Close()
        {
            if (m_Connection.State != ConnectionState.Open)
            {
                return;
            }
            m_Connection.Close();
        }
        
        /// <summary>
        /// Get 1 value
        /// </summary>
        /// <param name="MySQLCmd">SQL request</param>
        /// <returns>object</returns>
        public object GetValue(string MySQLCmd)
        {
            // Two outcomes to tell apart: with no row, the result is this bare object, not null.
            // Null means the command failed, and the error has already been shown in a message
            // box.
            object res = new object();
            try 
            {
                // Runs on m_Connection, so Open must have succeeded before this call.
                OleDbCommand cmd = new OleDbCommand(MySQLCmd, m_Connection);
                OleDbDataReader objrs = cmd.ExecuteReader();
                if (objrs.Read())
                {
                    res=objrs[0];
                }
                objrs.Close();
            }
            catch (System.Exception e) 
            {
                MessageBox.Show(e.Message);
                res = null;
            }
            return res;
        }

        /// <summary>
        /// request with no return
        /// </summary>
        /// <param name="MySQLCmd">SQL Request</param>
        /// <returns>0 if success, 99 if error</returns>
        public int NonQuery(string MySQLCmd)
        {
            // Every statement is logged before it runs, including the ones that fail.
            Fendatra.Tools.DebugLog(MySQLCmd);
            int res = 0;
            try
            {
                ExecuteNonQuery(MySQLCmd);
            }
            catch (System.Exception e)
            {
                // Failures are not thrown. The caller gets 99 and finds the text in ErrorMsg.
                m_ErrorMsg=e.Message;
                res = 99;
            }
            return res;
        }

        /// <summary>
        /// request with no return, text values passed as positional parameters (?)
        /// </summary>
        /// <param name="MySQLCmd">SQL Request</param>
        /// <param name="Values">text values, in the order of the ? marks</param>
        /// <returns>0 if success, 99 if error</returns>
        private int NonQuery(string MySQLCmd, params string[] Values)
        {
            Fendatra.Tools.DebugLog(MySQLCmd);
            int res = 0;
            try
            {
                ExecuteNonQuery(MySQLCmd, Values);
            }
            catch (System.Exception e)
            {
                m_ErrorMsg=e.Message;
                res = 99;
            }
            return res;
        }

        #region ExecuteNonQueryMethods
        private void ExecuteNonQuery(string MySQLCmd, params string[] Values)
        {
            OleDbCommand cmd = new OleDbCommand(MySQLCmd, m_Connection);
            foreach (string value in Values)
            {
                // OleDb binds parameters by position, not by name. Each value must come in the
                // same order as its ? in the statement. Null becomes an empty string, so NOT NULL
                // text columns still receive a value.
                cmd.Parameters.AddWithValue("?", value ?? "");
            }
            cmd.ExecuteNonQuery();
        }
        #endregion

        /// <summary>
        /// load the result of a request into a binding source
        /// </summary>
        /// <param name="strSQL">SQL Request</param>
        /// <param name="MySource">binding source receiving the table</param>
        /// <returns>0 if success, 1 if error</returns>
        public int LoadTable(string strSQL, BindingSource MySource)
        {
            int res=0;
            try 
            {
                // The adapter is given the connection string, so Fill opens and closes its own
                // connection. This works whether or not Open was called.
                dataAdapter = new OleDbDataAdapter(strSQL, m_ConnectionStr);
                DataTable MyTable = new DataTable();
                // The invariant locale makes sorting and filtering in the bound table independent
                // of the user's regional settings.
                MyTable.Locale = CultureInfo.InvariantCulture;
                dataAdapter.Fill(MyTable);   
                // Replaces whatever the binding source showed before. On failure the source keeps
                // its previous data.
                MySource.DataSource = MyTable;
            }
            catch (System.Exception e) 
            {
                m_ErrorMsg=e.Message;
                res = 1;
            }
            return res;
        }
        /// <summary>
        /// Reset a table
        /// </summary>
        /// <param name="Table"></param>
        /// <returns></returns>
        public int ResetTable(string Table)
        {
            // Removes every row but keeps the table. The name is concatenated as given.
            string MySQL="DELETE from "+Table+";";
            return NonQuery(MySQL);
        }       
        /// <summary>
        /// delete a row
        /// </summary>
        /// <param name="Table"></param>
        /// <param name="ID"></param>
        /// <returns></returns>
        public int Delete(string Table, uint ID)
        {
            // ID is unsigned and written as a number, so the condition always compares id with a
            // plain integer.
            string MySQL="DELETE from "+Table+" where id="+ID+" ;";
            return NonQuery(MySQL);
        }

        /// <summary>
        /// SELECT with object[] to get result
        /// </summary>
        /// <param name="MySQLCmd">SQL Request</param>
        /// <param name="MyObj">Object[] for result</param>
        /// <param name="size">size of object[]</param>
        /// <returns>int</returns>
        public int ExecuteReader(string MySQLCmd,object [] MyObj,int size)
        {
            int res = 0;
            try 
            {
                OleDbCommand cmd = new OleDbCommand(MySQLCmd, m_Connection);
                OleDbDataReader objrs= cmd.ExecuteReader();
                int i = 0;
                // Only the first column of each row is kept.
                while (objrs.Read())
                {
                    MyObj[i++]=objrs[0];
                    // The check comes after the copy, so at most size values are stored, and the
                    // first row is copied even when size is 0. MyObj must hold at least max(size,
                    // 1) entries.
                    if ((i)>size-1) break;
                }
                objrs.Close();
                
            }
            catch (System.Exception e) 
            {
                MessageBox.Show(e.Message);
                // Errors are shown in a message box and reported as 98. ErrorMsg is left
                // unchanged.
                res = 98;
            }
            return res;
        }

        /// <summary>
        /// ID for last inserted row
        /// </summary>
        /// <returns>int</returns>
        public int LastInsertedID(string table)
        {
            int MyID=0;
            object [] vals = new object[100];
            int resp=ExecuteReader("select @@IDENTITY ;",vals,100);
            if(resp== 0)
            {
                // If no row came back, vals[0] is still null and Convert.ToInt32 gives 0.
                MyID=Convert.ToInt32(vals[0]);
            }
            return MyID;
        }
        /// <summary>
        /// return the number of entries of a table
        /// </summary>
        /// <param name="Table">table name</param>
        /// <returns>int result if success, -1 if not</returns>
        public int GetCount(string Table)
        {
            object resp=this.GetValue("SELECT COUNT(*) FROM "+Table);
            // Only int, uint and long counts are accepted. A null from a failed GetValue, or any
            // other type, gives -1.
            if(resp is int) return (int)resp;
            if(resp is uint) return (int)(uint)resp;
            if(resp is long) return (int)(long)resp;
            if(resp is string) System.Windows.Forms.MessageBox.Show((string)resp);

            return -1;
        }
        #region CREATE AND DROP DB

        /// <summary>
        /// create tables
        /// </summary>
        /// <returns>0 if success</returns>
        public int CreateTables()
        {
            int res=0;
            string strSQL= "CREATE TABLE `t_societes` (  "+
                "`id` AUTOINCREMENT PRIMARY KEY,  "+
                "`nom` VARCHAR(45) NOT NULL,  "+
                "`website` VARCHAR(64) NOT NULL,  "+
                "`status` INTEGER,  "+
                "`dernierRV` DATE,  "+
                "`prochainRV` DATE,  "+
                "`adresse` VARCHAR(64) NOT NULL,  "+
                "`cp` INTEGER,  "+
                "`ville` VARCHAR(64) NOT NULL,  "+
                "`actions` TEXT NOT NULL"+
                ");";
            // t_contacts is created only when t_societes succeeded. A failure in either step
            // returns 99 after the statement and error are shown.
            res = NonQuery(strSQL);
            if(res >0 ) 
            {
                System.Windows.Forms.MessageBox.Show(strSQL + "\n" + this.ErrorMsg);
                return res;
            }
            else
            {
                strSQL= "CREATE TABLE `t_contacts` (  "+
                    "`id` AUTOINCREMENT PRIMARY KEY,  "+
                    "`nom` VARCHAR(45) NOT NULL,  "+
                    "`prenom` VARCHAR(45) NOT NULL,  "+
                    "`poste` VARCHAR(45) NOT NULL,  "+
                    "`mail` VARCHAR(64) NOT NULL,  "+
                    "`tel1` VARCHAR(24),  "+
                    "`tel2` VARCHAR(24),  "+
                    "`id_societe` INTEGER"+
                    ");";
                res = NonQuery(strSQL);
                if(res >0 ) 
                {
                    System.Windows.Forms.MessageBox.Show(strSQL + "\n" + this.ErrorMsg);
                }
            }
            return res;
        }

        /// <summary>
        /// delete tables
        /// </summary>
        /// <returns></returns>
        public int DropTables()
        {
            int res=0;
            string strSQL= "DROP TABLE `t_societes`";
            res = NonQuery(strSQL);
            strSQL= "DROP TABLE `t_contacts`";
            // Both drops are attempted independently, so the result is 0, 99 or 198. For example,
            // if only one table exists, the result is 99.
            res += NonQuery(strSQL);
            return res;
        }
        #endregion

        /// <summary>
        /// MAINTENANCE OF SOCIETES
        /// </summary>
        /// <param name="Name"></param>
        /// <param name="Website"></param>
        /// <returns></returns>
        public int InsertSociete(string Name, string Website)
        {
            string query = "INSERT into t_societes (nom, website, adresse, ville, actions) VALUES(";
            query = query + "?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ");";
            // Only nom and website are given. The other NOT NULL columns get an empty text, the
            // rest their default.
            return NonQuery(query, Name, Website, "", "", "");
        }
        /// <summary>
        /// insert a company with all its fields
        /// </summary>
        /// <param name="ID">ID to use, 0 for automatic</param>
        /// <param name="Name"></param>
        /// <param name="Website"></param>
        /// <param name="Adresse"></param>
        /// <param name="CP"></param>
        /// <param name="Ville"></param>
        /// <param name="status"></param>
        /// <param name="dernierRV">Dernier RV</param>
        /// <param name="prochainRV">Prochain RV</param>
        /// <param name="Action"></param>
        /// <returns></returns>
        public int CreateSociete(int ID, string Name, string Website, string Adresse,  int CP, string Ville, int status, DateTime dernierRV, DateTime prochainRV, string Action)
        {
            string query = "INSERT into t_societes ";
            // A non-zero ID is written into the id column as a number ahead of the first ?. With
            // 0, the database assigns the id.
            if(ID != 0)
            {
                query += "(id, nom, website,  status, dernierRV, prochainRV, adresse, cp, ville, actions) VALUES(";
                query += ID.ToString();
                query = query + ",?";
            }
            else
            {
                query += "(nom, website, status, dernierRV, prochainRV, adresse, cp, ville,  actions) VALUES(";
                query = query + "?";
            }
            query = query + ",?";
            // Status and CP are written as numbers, and the two dates as quoted text from
            // DateSharpToSQL. This leaves exactly five ? marks: nom, website, adresse, ville,
            // actions.
            query = query + "," + status.ToString();
            query = query + ",'" + Fendatra.Tools.DateSharpToSQL(dernierRV) + "'";
            query = query + ",'" + Fendatra.Tools.DateSharpToSQL(prochainRV) + "'";
            query = query + ",?";
            query = query + "," + CP.ToString();
            query = query + ",?";
            query = query + ",?";
            query += ");";
            // This argument order must follow the ? order in the column list above.
            return NonQuery(query, Name, Website, Adresse, Ville, Action);
        }
        /// <summary>
        /// Primary register
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Name"></param>
        /// <param name="Website"></param>
        /// <returns></returns>
        public int ReplaceSociete(int ID, string Name, string Website)
        {
            int resp=0;
            // ID 0 means a new company, so only name and website are inserted.
            if(ID==0) return(this.InsertSociete(Name,Website));
            string query = "UPDATE t_societes SET ";
            query = query + " nom=?";
            query = query + ", website=?";
            query = query + " where id=" + ID.ToString() + ";";
            resp=this.NonQuery(query, Name, Website);
            return resp;
        }
        /// <summary>
        /// Update Societe dates
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="D1"></param>
        /// <param name="D2"></param>
        /// <returns>0 si succès</returns>
        public int UpdateSocieteDates(int ID, DateTime D1, DateTime D2)
        {
            int resp=0;
            // ID 0 returns 0 without touching the database, which looks the same as a successful
            // update.
            if(ID==0) return 0;
            string query = "UPDATE t_societes SET ";
            query = query + " dernierRV='" + Fendatra.Tools.DateSharpToSQL(D1) +"'";
            query = query + ", prochainRV='" + Fendatra.Tools.DateSharpToSQL(D2) + "'";
            query = query + " where id=" + ID.ToString() + ";";
            resp=this.NonQuery(query);
            return resp;
        }

        /// <summary>
        /// update actions
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Action"></param>
        /// <returns></returns>
        public int UpdateSocieteActions(int ID, string Action)
        {
            string query = "UPDATE t_societes SET ";
            query = query + " actions=?";
            query = query + " where id=" + ID.ToString() + ";";
            return NonQuery(query, Action);
        }

        /// <summary>
        /// update status
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="Status"></param>
        /// <returns></returns>
        public int UpdateSocieteStatus(int ID, int Status)
        {
            int resp=0;
            // ID 0 returns 0 without touching the database, which looks the same as a successful
            // update.
            if(ID==0) return 0;
            string query = "UPDATE t_societes SET status=";
            query +=Status;
            query +=" WHERE id=";
            query +=ID;
            query +=";";
            resp = NonQuery(query);
            return resp;
        }
        /// <summary>
        /// Update row (all fields)
        /// </summary>
        /// <param name="ID">Primary</param>
        /// <param name="Name"></param>
        /// <param name="Website"></param>
        /// <param name="D1">Dernier RV</param>
        /// <param name="D2">Prochain RV</param>
        /// <param name="Action"></param>
        /// <returns>0 si succès</returns>
        public int UpdateSocieteAll(int ID, string Name, string Website,  string Adresse, int CP, string Ville, DateTime D1, DateTime D2, string Action, int Status)
        {
            if(ID==0)
            {
                // ID 0 means a new row, created with every field through CreateSociete.
                return this.CreateSociete(0,Name,  Website,  Adresse, CP,  Ville,  Status, D1,D2,Action);
            }
            string query = "UPDATE t_societes SET ";
            query = query + " nom=?";
            query = query + ", website=?";
            query = query + ", adresse=?";
            query = query + ", cp = " + CP.ToString();
            query = query + ", ville=?";
            query = query + ", dernierRV='" + Fendatra.Tools.DateSharpToSQL(D1) + "'";
            query = query + ", prochainRV='" + Fendatra.Tools.DateSharpToSQL(D2) + "'";
            query = query + ", actions=?";
            query = query + ", status = " + Status.ToString();
            query = query + " where id=" + ID.ToString() + ";";

            // The five text values follow the ? order: nom, website, adresse, ville, actions. CP,
            // the dates and Status are already in the SQL text.
            return NonQuery(query, Name, Website, Adresse, Ville, Action);
        }

        /// <summary>
        /// MAINTENANCE DES CONTACTS
        /// </summary>
        /// <param name="FName"></param>
        /// <param name="LName"></param>
        /// <param name="Poste"></param>
        /// <param name="Mail"></param>
        /// <param name="Tel1"></param>
        /// <param name="Tel2"></param>
        /// <param name="Company"></param>
        /// <returns></returns>
        public int InsertContact(string FName, string LName, string Poste, string Mail, string Tel1, string Tel2, int Company)
        {
            string query = "INSERT into t_contacts (nom, prenom, poste, mail, tel1, tel2, id_societe) VALUES(";
            query = query + "?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            // The company id is written as a number. Only the six text fields are passed as
            // parameters.
            query = query + "," + Company;
            query = query + ");";
            return NonQuery(query, FName, LName, Poste, Mail, Tel1, Tel2);
        }
        /// <summary>
        /// insert a contact with a given ID
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="FName"></param>
        /// <param name="LName"></param>
        /// <param name="Poste"></param>
        /// <param name="Mail"></param>
        /// <param name="Tel1"></param>
        /// <param name="Tel2"></param>
        /// <param name="Company">ID of the company</param>
        /// <returns></returns>
        public int CreateContact(int ID, string FName, string LName, string Poste, string Mail, string Tel1, string Tel2, int Company)
        {
            string query = "INSERT into t_contacts (id, nom, prenom, poste, mail, tel1, tel2, id_societe) VALUES(";
            // The id is always supplied here, so this call does not rely on automatic numbering.
            query += ID.ToString();
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + ",?";
            query = query + "," + Company.ToString();
            query = query + ");";
            return NonQuery(query, FName, LName, Poste, Mail, Tel1, Tel2);
        }
        /// <summary>
        /// Primary register
        /// </summary>
        /// <param name="ID"></param>
        /// <param name="FName"></param>
        /// <param name="LName"></param>
        /// <param name="Poste"></param>
        /// <param name="Mail"></param>
        /// <param name="Tel1"></param>
        /// <param name="Tel2"></param>
        /// <param name="Company">ID of the company</param>
        /// <returns></returns>
        public int ReplaceContact(int ID, string FName, string LName, string Poste, string Mail, string Tel1, string Tel2, int Company)
        {
            int resp=0;
            // ID 0 means a new contact, so the contact is inserted instead of updated.
            if(ID==0) return(this.InsertContact(FName,LName,Poste,Mail,Tel1,Tel2,Company));
            string query = "UPDATE t_contacts SET ";
            query = query + " nom = ?";
            query = query + ", prenom = ?";
            query = query + ", poste = ?";
            query = query + ", mail = ?";
            query = query + ", tel1 = ?";
            query = query + ", tel2 = ?";
            query = query + ", id_societe = '" + Company.ToString() + "'";
            query = query + " where id=" + ID.ToString() + ";";
            // Six values for the six ? marks, in the order nom, prenom, poste, mail, tel1, tel2.
            resp=this.NonQuery(query, FName, LName, Poste, Mail, Tel1, Tel2);

            return resp;
        }

        public int LastInsertedSociete()
        {
            // The table name is passed along, but the statement in LastInsertedID never uses it.
            return LastInsertedID("t_societes");
        }
    }
}
