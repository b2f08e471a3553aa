/*
 * Moves data between .xls workbooks and the program through OLE DB. Import reads a sheet with a
 * SELECT into a DataSet and binds its first table to a BindingSource. The two exports pass a fixed
 * DROP, CREATE and INSERT text and a one-letter-per-column format to UpdateExcel, which rebuilds
 * the sheet table and inserts each DataRow as literals built by BuildArg and SafeReadAll. Methods
 * report 0 for success and small nonzero codes for failures.
 */
using System;
using System.Data.OleDb;
using System.Windows.Forms;
using System.IO;
using System.Data;

namespace  Fendatra
{
    class MyExcel
    {
        /// <summary>
        /// For a FileName of a.xls this yields the provider part, then Data Source=a.xls, then
        /// Extended Properties, where HDR=Yes makes the first sheet row supply the column names.
        /// </summary>
        private String ConnectExcel(String FileName)
        {
            String S;
            S = "Provider=Microsoft.Jet.OLEDB.4.0; Data Source=";
            S += FileName;
            S += "; Extended Properties=\"Excel 8.0;HDR=Yes\";";
            return (S);

        }
       
        DataSet objDataset1 = new DataSet();

        /// <summary>
        /// Returns 0 once the sheet is bound and 1 on any exception from open, query or fill, in
        /// which case MySource is left as it was; Table goes into the SELECT text unchanged.
        /// </summary>
        public int Import ( String FileName, String Table, BindingSource MySource)
       {

           String connectionstring = ConnectExcel(FileName);
           // Without the Reset, Fill would add the rows to the table kept from the previous
           // Import, and Tables[0] would mix both reads.
           objDataset1.Reset();
           int iRet = 0;
           OleDbConnection objConn = new OleDbConnection(connectionstring);

          try
            {
                objConn.Open();
                OleDbCommand objCmdSelect = new OleDbCommand("SELECT * FROM "+Table, objConn);
                OleDbDataAdapter objAdapter1 = new OleDbDataAdapter();
                objAdapter1.SelectCommand = objCmdSelect;
                objAdapter1.Fill(objDataset1);

                MySource.DataSource = objDataset1.Tables[0];
                objConn.Close();
                     }
            catch
             {
                 objConn.Close();
                 iRet = 1;
             }
            return (iRet);
        }

       /// <summary>
       /// Turns one cell into an SQL literal: 'i' gives integer text, 's' a quoted string with
       /// apostrophes made spaces, 'd' a quoted yyyy-MM-dd date, and any other letter an empty
       /// string. Cells of another type fall back to SafeRead's defaults, such as '' or 0.
       /// </summary>
       private String SafeReadAll(Object MyObj, char Type)
       {
           String MyStr = "";
           int i = 0;

           switch (Type)
           {
               case 'i':
                   i = SafeRead.Int(MyObj);
                   MyStr = i.ToString();
                   break;
               case 's':
                   MyStr = "'" + SafeRead.String(MyObj) + "'";
                   break;
               case 'd':
                   String Date = Tools.DateSharpToSQL(SafeRead.DateTime(MyObj));
                   MyStr = "'" + Date + "'";
                   break;
               default:
                   break;
           }
           return (MyStr);
       }
       /// <summary>
       /// Letter i of Format reads column i, the literals are joined by commas, and ");" closes the
       /// "values (" that sInsert ends with; Format "is" on a row {7, "l'eau"} gives 7,'l eau'); .
       /// </summary>
       private String BuildArg(DataRow MyRow, String Format )
       {
           String Str = "";
           int Len = Format.Length;

           for (int i = 0; i < Len; i++)
           {
               Str += SafeReadAll(MyRow.ItemArray[i], Format[i]);
               if (i < Len - 1)
                   Str += ",";
           }
           Str += ");";
           return (Str);
        }

       /// <summary>
       /// Returns 0 on success, 1 when opening or a create or insert throws, and 2 when an insert
       /// affects other than one row, stopping there; earlier rows stay written, and once the
       /// connection has opened it is closed on each path.
       /// </summary>
       private int UpdateExcel(OleDbConnection objConn, String sDrop,  String sCreate, String sInsert, String sFormat, DataTable LocalTable)
       {

           int iRet = 0;

           try
           {
               objConn.Open();
           }
           catch
           {
               iRet = 1;
           }
           if (iRet > 0)
           {
               return (iRet);
           }
           // DROP fails when the table does not exist yet, so its error is ignored and CREATE
           // still runs.
           try
           {
               OleDbCommand CmdDrop = new OleDbCommand(sDrop, objConn);
               CmdDrop.ExecuteNonQuery();
           }
           catch
           {
           }
           try
           {
               OleDbCommand CmdCreate = new OleDbCommand(sCreate, objConn);
               CmdCreate.ExecuteNonQuery();

               OleDbCommand CmdInsert = new OleDbCommand(sInsert, objConn);

               int InputCount = LocalTable.Rows.Count;
               int ExcelColCount = LocalTable.Columns.Count;
               // Fewer table columns than format letters would make BuildArg index past the row,
               // so a warning is shown and no row is inserted; the table is still created and the
               // result stays 0.
               if (ExcelColCount < sFormat.Length)
               {
                   MessageBox.Show("Pas asssez de colonnes excel pour sauver les données");
                   InputCount = 0;
               }
               for (int i = 0; i < InputCount; i++)
               {
                   DataRow tempDataRow;
                   tempDataRow = LocalTable.Rows[i];

                   String sArgs = BuildArg(tempDataRow, sFormat);
                   CmdInsert.CommandText = sInsert + sArgs;
                   if (CmdInsert.ExecuteNonQuery() != 1)
                   {
                       iRet = 2;
                       break;
                   }
               }
               objConn.Close();
               Cursor.Current = System.Windows.Forms.Cursors.Arrow;

           }
           catch (Exception ex)
           {
               objConn.Close();
               MessageBox.Show(sInsert + "\n" + ex.Message);
               iRet = 1;
           }
           return (iRet);
       }

       public int ExportSocietes(String FileName, String TableName,  DataTable MyTable)
       {
           OleDbConnection objConn = new OleDbConnection(ConnectExcel(FileName));
           String sCreate = "CREATE TABLE " + TableName +
           " (id int, Nom char(32), Website char(64),  status int, dernierRV date, prochainRV date, adresse char(64), cp int, ville char(64), actions text)";

           String sInsert = "INSERT INTO " + TableName +
          " (id, nom, website, status, dernierRV, prochainRV, adresse, cp, ville,  actions) values (";
           String sDrop = "DROP table " + TableName;
           // One letter per column of the INSERT list, read by position from MyTable: id i, nom s,
           // website s, status i, both RV dates d, adresse s, cp i, ville s, actions s.
           String Format = "issiddsiss";
           return (UpdateExcel(objConn, sDrop, sCreate, sInsert, Format, MyTable));

       }

       public int ExportContacts(String FileName, String TableName,  DataTable MyTable)
       {
           OleDbConnection objConn = new OleDbConnection(ConnectExcel(FileName));
           String sCreate = "CREATE TABLE " + TableName +
           " (id int, nom char(32),prenom char(32), poste char(32), mail char(64), tel1 char(32), tel2 char(32), id_societe int)";

           String sInsert = "INSERT INTO " + TableName +
          " (id, nom, prenom, poste, mail, tel1, tel2, id_societe) values (";
           String sDrop = "DROP table " + TableName;
           // Integers for id and id_societe, quoted text for the six columns between them.
           String Format = "issssssi";

           return (UpdateExcel(objConn, sDrop, sCreate, sInsert, Format, MyTable));

       }

       /// <summary>
       /// Returns 0 only when a file is chosen and exists; a cancelled dialog returns 1.
       /// </summary>
       public  static int Browse(OpenFileDialog MyOpenDialog, String InitialPath)
       {
           MyOpenDialog.InitialDirectory = InitialPath;
           MyOpenDialog.Filter = "fichier xls (*.xls)|*.xls";
           MyOpenDialog.FilterIndex = 1;
           MyOpenDialog.RestoreDirectory = true;
           if (MyOpenDialog.ShowDialog() != DialogResult.OK) return (1);
           String FileName = MyOpenDialog.FileName;
           if (File.Exists(FileName) == true)
           {
               return (0);
           }
           return (1);
       }
       /// <summary>
       /// Returns 1 when the dialog is cancelled, else 0.
       /// </summary>
       public static int Browse(SaveFileDialog MySaveDialog, String InitialPath)
       {
           MySaveDialog.InitialDirectory = InitialPath;
           MySaveDialog.Filter = "fichier xls (*.xls)|*.xls";
           MySaveDialog.FilterIndex = 1;
           MySaveDialog.RestoreDirectory = true;
           if (MySaveDialog.ShowDialog() != DialogResult.OK) return (1);
           return (0);
       }
    }
}
