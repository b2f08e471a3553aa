/*
 * Keeps companies and their contacts in two grids, and saves, exports, imports and resets them
 * through LibSQL and MyExcel. The constructor opens the connection and loads both tables, creating
 * them when the first load fails. It then reads the session file, which also holds the last Excel
 * folder. Each table sits whole in a BindingSource, and moving to another company fires
 * bsSocietes_CurrentChanged. That handler filters the contacts view to the selected company and
 * makes it the owner of new contacts. Saving walks the row states of both tables, writes companies
 * before contacts and then reloads everything.
 */
using System;
using System.Data;
using System.IO;
using System.Windows.Forms;
using Fendatra;
using ZentaLin;

namespace GP
{
    /// <summary>
    /// Fenêtre principale : les sociétés, les contacts de la société courante, l'export et l'import
    /// Excel et la remise à zéro de la base.
    /// </summary>
    public partial class Form1 : Form
    {
        /// <summary>
        /// One connection serves every load, save, import and reset; the constructor opens it and
        /// Form1_FormClosed closes it.
        /// </summary>
        LibSQL m_SQL = new LibSQL();
        CSession m_Session = new CSession();
        // The session file ships beside the program, so the date and the folder persist.
        String m_SessionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "session.ini");

        public Form1()
        {
            InitializeComponent();
            m_SQL.SetConnexionString(YODA.Properties.Settings.Default.YODAConnectionString);
            if (m_SQL.Open() != 0)
            {
                // The constructor returns here, so the window still opens, with empty grids and no
                // session file read.
                Tools.MyError(1, m_SQL.ErrorMsg);
                return;
            }
            // On a new database the tables do not exist yet.
            if (Reload() != 0)
            {
                // Reload fails when either SELECT fails; the tables are then created and loaded
                // again, and the second result is not looked at.
                m_SQL.CreateTables();
                Reload();
            }
            m_Session.Open(m_SessionFile);
            // Only when the session reports a new date does the label get text; otherwise it stays
            // empty, as the designer leaves it.
            if (m_Session.DateHasChanged())
            {
                lblRendezVous.Text = "Rendez-vous aujourd'hui : " + RendezVousDuJour();
            }
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            m_SQL.Close();
        }

        /// <summary>
        /// Loads the companies and all the contacts; 0 if success.
        /// </summary>
        int Reload()
        {
            // The two codes are added, so a failure in either load makes the sum non-zero and
            // skips the count and the filter.
            int iRet = m_SQL.LoadTable("SELECT * FROM t_societes", bsSocietes);
            iRet += m_SQL.LoadTable("SELECT * FROM t_contacts", bsContacts);
            if (iRet == 0)
            {
                lblNombre.Text = m_SQL.GetCount("t_societes") + " société(s)";
                // The filter needs both the contacts table and the current company, so it runs
                // only after both loads.
                FiltrerContacts();
            }
            return (iRet);
        }

        String RendezVousDuJour()
        {
            String Noms = "";
            // Companies with prochainRV today, say "Alpha" and "Beta", give "Alpha Beta " with a
            // trailing space; with none, the empty string becomes "aucun".
            foreach (DataRow Row in ((DataTable)bsSocietes.DataSource).Rows)
            {
                if (SafeRead.DateTime(Row["prochainRV"]).Date == DateTime.Today)
                {
                    Noms += SafeRead.String(Row["nom"]) + " ";
                }
            }
            return (Noms == "" ? "aucun" : Noms);
        }

        /// <summary>
        /// Shows the contacts of the current company, which a new contact belongs to.
        /// </summary>
        void FiltrerContacts()
        {
            DataTable Contacts = bsContacts.DataSource as DataTable;
            if (Contacts == null) return;
            // With no current company (an empty list), the id stays 0, so the filter is
            // "id_societe = 0".
            int Societe = 0;
            DataRowView Current = bsSocietes.Current as DataRowView;
            if (Current != null) Societe = SafeRead.Int(Current["id"]);
            // The default value makes a row from bsContacts.AddNew belong to the selected company.
            // For company 7, new contacts get 7 and the view shows "id_societe = 7".
            Contacts.Columns["id_societe"].DefaultValue = Societe;
            bsContacts.Filter = "id_societe = " + Societe;
        }

        private void bsSocietes_CurrentChanged(object sender, EventArgs e)
        {
            // Fires when the selection moves or the list is reloaded, so the contacts shown always
            // follow the current company.
            FiltrerContacts();
        }

        private void btnNouvelleSociete_Click(object sender, EventArgs e)
        {
            bsSocietes.AddNew();
        }

        private void btnNouveauContact_Click(object sender, EventArgs e)
        {
            // The new contact's id_societe comes from the column default that FiltrerContacts set
            // for the current company.
            bsContacts.AddNew();
        }

        private void btnEnregistrer_Click(object sender, EventArgs e)
        {
            if (Enregistrer() != 0) Tools.MyError(2, m_SQL.ErrorMsg);
        }

        /// <summary>
        /// Writes the added, changed and deleted companies and contacts, then reloads; 0 if success.
        /// </summary>
        internal int Enregistrer()
        {
            // EndEdit commits a cell still being typed, so that change shows in the row's state
            // before the loops read it.
            bsSocietes.EndEdit();
            bsContacts.EndEdit();
            int iRet = 0;
            int Nouvelle = 0;
            // DataTable.Rows still holds deleted rows until changes are accepted. Their current
            // values cannot be read, hence the Original version for the id.
            foreach (DataRow Row in ((DataTable)bsSocietes.DataSource).Rows)
            {
                if (Row.RowState == DataRowState.Deleted)
                {
                    iRet += m_SQL.Delete("t_societes", (uint)SafeRead.Int(Row["id", DataRowVersion.Original]));
                }
                else if (Row.RowState != DataRowState.Unchanged)
                {
                    int Id = SafeRead.Int(Row["id"]);
                    // Added and modified rows both go through UpdateSocieteAll, with the row's id,
                    // which is 0 for a row not yet saved.
                    iRet += m_SQL.UpdateSocieteAll(Id, SafeRead.String(Row["nom"]), SafeRead.String(Row["website"]),
                        SafeRead.String(Row["adresse"]), SafeRead.Int(Row["cp"]), SafeRead.String(Row["ville"]),
                        SafeRead.DateTime(Row["dernierRV"]), SafeRead.DateTime(Row["prochainRV"]),
                        SafeRead.String(Row["actions"]), SafeRead.Int(Row["status"]));
                    // Only the last new company's database id is kept when several were added; it
                    // is used to select that company after the reload.
                    if (Id == 0) Nouvelle = m_SQL.LastInsertedSociete();
                }
            }
            // The loop runs over the whole contacts table, not the filtered view, so edits made
            // under other companies are saved too.
            foreach (DataRow Row in ((DataTable)bsContacts.DataSource).Rows)
            {
                if (Row.RowState == DataRowState.Deleted)
                {
                    iRet += m_SQL.Delete("t_contacts", (uint)SafeRead.Int(Row["id", DataRowVersion.Original]));
                }
                else if (Row.RowState != DataRowState.Unchanged)
                {
                    int Id = SafeRead.Int(Row["id"]);
                    String Nom = SafeRead.String(Row["nom"]);
                    String Prenom = SafeRead.String(Row["prenom"]);
                    String Poste = SafeRead.String(Row["poste"]);
                    String Mail = SafeRead.String(Row["mail"]);
                    String Tel1 = SafeRead.String(Row["tel1"]);
                    String Tel2 = SafeRead.String(Row["tel2"]);
                    int Societe = SafeRead.Int(Row["id_societe"]);
                    iRet += m_SQL.ReplaceContact(Id, Nom, Prenom, Poste, Mail, Tel1, Tel2, Societe);
                }
            }
            // Reloading replaces the tables and their row states; its own result is not counted in
            // iRet.
            Reload();
            if (Nouvelle != 0) bsSocietes.Position = bsSocietes.Find("id", Nouvelle);
            return (iRet);
        }

        String Dossier()
        {
            // A missing key gives an empty folder.
            return (m_Session.GetValue("Excel", "dossier") ?? "");
        }

        /// <summary>
        /// Keeps the folder of the chosen file in the session file, for the next Browse.
        /// </summary>
        internal void GarderDossier(String FileName)
        {
            m_Session.Set("Excel", "dossier", Path.GetDirectoryName(FileName));
            // Writing the session at once keeps the folder even if the export or import that
            // follows fails.
            m_Session.Save(m_SessionFile);
        }

        private void btnExporter_Click(object sender, EventArgs e)
        {
            // A non-zero result from Browse stops here, before the folder is kept or anything is
            // written.
            if (MyExcel.Browse(saveFileDialog1, Dossier()) != 0) return;
            GarderDossier(saveFileDialog1.FileName);
            if (Exporter(saveFileDialog1.FileName) != 0) Tools.MyError(3, "Export impossible : " + saveFileDialog1.FileName);
        }

        /// <summary>
        /// Writes the companies and all the contacts into one workbook; 0 if success.
        /// </summary>
        internal int Exporter(String FileName)
        {
            MyExcel Excel = new MyExcel();
            // Both sheets go into the same file. The contacts come from the whole table, not only
            // the filtered view, and the two codes are summed.
            int iRet = Excel.ExportSocietes(FileName, "Societes", (DataTable)bsSocietes.DataSource);
            iRet += Excel.ExportContacts(FileName, "Contacts", (DataTable)bsContacts.DataSource);
            return (iRet);
        }

        private void btnImporter_Click(object sender, EventArgs e)
        {
            if (MyExcel.Browse(openFileDialog1, Dossier()) != 0) return;
            GarderDossier(openFileDialog1.FileName);
            // The folder is already kept even when the user declines the replacement.
            if (Tools.MyQuestion(this, "Remplacer les sociétés et les contacts par ceux du fichier ?") == false) return;
            if (Importer(openFileDialog1.FileName) != 0) Tools.MyError(4, "Import impossible : " + openFileDialog1.FileName + "\n" + m_SQL.ErrorMsg);
        }

        /// <summary>
        /// Replaces the companies and contacts with those of the workbook, ids kept; 0 if success,
        /// 1 if the workbook cannot be read.
        /// </summary>
        internal int Importer(String FileName)
        {
            // Fresh binding sources keep the form's grids untouched while the workbook is read.
            // Both sheets must read before the tables are reset, so an unreadable file leaves the
            // database as it was.
            BindingSource Societes = new BindingSource();
            BindingSource Contacts = new BindingSource();
            // One MyExcel a sheet: each Import clears the DataSet of its MyExcel.
            if (new MyExcel().Import(FileName, "[Societes$]", Societes) + new MyExcel().Import(FileName, "[Contacts$]", Contacts) != 0)
            {
                return (1);
            }
            // After the reset, rows are created with the workbook's ids, so each contact's
            // id_societe still points to its company.
            int iRet = m_SQL.ResetTable("t_societes") + m_SQL.ResetTable("t_contacts");
            // A workbook gives its numbers as Double, which SafeCopy.Int reads.
            foreach (DataRow Row in ((DataTable)Societes.DataSource).Rows)
            {
                int Id = 0, CP = 0, Status = 0;
                SafeCopy.Int(ref Id, Row["id"]);
                SafeCopy.Int(ref CP, Row["cp"]);
                SafeCopy.Int(ref Status, Row["status"]);
                iRet += m_SQL.CreateSociete(Id, SafeRead.String(Row["nom"]), SafeRead.String(Row["website"]),
                    SafeRead.String(Row["adresse"]), CP, SafeRead.String(Row["ville"]), Status,
                    SafeRead.DateTime(Row["dernierRV"]), SafeRead.DateTime(Row["prochainRV"]), SafeRead.String(Row["actions"]));
            }
            foreach (DataRow Row in ((DataTable)Contacts.DataSource).Rows)
            {
                int Id = 0, Societe = 0;
                SafeCopy.Int(ref Id, Row["id"]);
                SafeCopy.Int(ref Societe, Row["id_societe"]);
                iRet += m_SQL.CreateContact(Id, SafeRead.String(Row["nom"]), SafeRead.String(Row["prenom"]),
                    SafeRead.String(Row["poste"]), SafeRead.String(Row["mail"]), SafeRead.String(Row["tel1"]),
                    SafeRead.String(Row["tel2"]), Societe);
            }
            // The grids are refreshed from the database; only the reset and create codes are
            // returned.
            Reload();
            return (iRet);
        }

        private void btnReinitialiser_Click(object sender, EventArgs e)
        {
            if (Tools.MyQuestion(this, "Effacer toutes les sociétés et tous les contacts ?") == false) return;
            Reinitialiser();
        }

        /// <summary>
        /// Drops and creates the tables again; 0 if success.
        /// </summary>
        internal int Reinitialiser()
        {
            // The result of DropTables is not used; only CreateTables decides the returned code.
            m_SQL.DropTables();
            int iRet = m_SQL.CreateTables();
            Reload();
            return (iRet);
        }
    }
}
