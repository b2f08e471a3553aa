/*
 * Runs Form1 end to end on a database placed in a temporary folder that the AppDomain's
 * DataDirectory points to. Each test adds companies and contacts through the form's binding
 * sources, saves with Enregistrer, then opens a second Form1 to check what was persisted. The
 * export test moves DataDirectory mid-test so the importing form starts from a folder not used
 * before. The session file sits in the test binary's base directory, so it is shared by every
 * test.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using Fendatra;
using GP;
using Xunit;

namespace YODA.Tests
{
    /// <summary>
    /// Each job through Form1, on a database in a temp folder (the AppDomain's DataDirectory).
    /// </summary>
    public class FormTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own random folder, and
        /// Dispose removes it recursively.
        /// </summary>
        readonly string m_Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        readonly string m_SessionFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "session.ini");

        public FormTests()
        {
            // The database lives in the subfolder "a", leaving m_Dir itself free as a second,
            // unused DataDirectory for the import test.
            AppDomain.CurrentDomain.SetData("DataDirectory", Path.Combine(m_Dir, "a"));
            Directory.CreateDirectory(Path.Combine(m_Dir, "a"));
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Adds a company through the binding source; EndEdit commits the row to the underlying
        /// table, but nothing reaches the database until Enregistrer is called.
        /// </summary>
        static DataRowView AddSociete(Form1 form, string nom, DateTime prochainRV)
        {
            DataRowView row = (DataRowView)form.bsSocietes.AddNew();
            row["nom"] = nom;
            row["cp"] = 75001;
            row["prochainRV"] = prochainRV;
            row.EndEdit();
            return row;
        }

        /// <summary>
        /// The contact is added to whichever company is current in bsSocietes at call time.
        /// </summary>
        static DataRowView AddContact(Form1 form, string nom, string mail)
        {
            DataRowView row = (DataRowView)form.bsContacts.AddNew();
            row["nom"] = nom;
            row["mail"] = mail;
            row.EndEdit();
            return row;
        }

        /// <summary>
        /// Flattens each row of the bound DataTable to its values joined by "|", so two tables can
        /// be compared cell by cell as string arrays.
        /// </summary>
        static string[] Rows(System.Windows.Forms.BindingSource source)
        {
            return ((DataTable)source.DataSource).Rows.Cast<DataRow>()
                .Select(r => string.Join("|", r.ItemArray)).ToArray();
        }

        [Fact]
        public void StartCreatesTheTablesAndTellsTodaysMeetings()
        {
            using (Form1 form = new Form1())
            {
                Assert.Equal("0 société(s)", form.lblNombre.Text);
                AddSociete(form, "Acme", DateTime.Today);
                AddSociete(form, "Later", DateTime.Today.AddDays(1));
                Assert.Equal(0, form.Enregistrer());
            }
            // The second start reads a session dated in the past, so it announces today's
            // meetings; "Later" falls tomorrow and is left out, and the expected text keeps its
            // trailing space.
            File.WriteAllText(m_SessionFile, "[Session]\ndate=01/01/2000\n");
            using (Form1 form = new Form1())
            {
                Assert.Equal("2 société(s)", form.lblNombre.Text);
                Assert.Equal("Rendez-vous aujourd'hui : Acme ", form.lblRendezVous.Text);
            }
        }

        [Fact]
        public void CompaniesAndContactsAreSavedEditedAndDeleted()
        {
            using (Form1 form = new Form1())
            {
                AddSociete(form, "Acme", DateTime.Today);
                Assert.Equal(0, form.Enregistrer());
                AddSociete(form, "Globex", DateTime.Today);
                Assert.Equal(0, form.Enregistrer());
                // The new company is the current one, and a new contact belongs to it.
                Assert.Equal("Globex", ((DataRowView)form.bsSocietes.Current)["nom"]);
                AddContact(form, "Dupont", "d@globex.fr");
                Assert.Equal(0, form.Enregistrer());
                ((DataRowView)form.bsContacts[0])["mail"] = "jean@globex.fr";
                ((DataRowView)form.bsSocietes.Current)["ville"] = "Paris";
                Assert.Equal(0, form.Enregistrer());
            }
            using (Form1 form = new Form1())
            {
                Assert.Equal("2 société(s)", form.lblNombre.Text);
                // Position 1 is Globex, the second company saved.
                form.bsSocietes.Position = 1;
                Assert.Equal("Paris", ((DataRowView)form.bsSocietes.Current)["ville"]);
                DataRowView contact = (DataRowView)form.bsContacts[0];
                Assert.Equal("jean@globex.fr", contact["mail"]);
                // Globex was the second company saved, so it holds id 2.
                Assert.Equal(2, contact["id_societe"]);
                form.bsSocietes.Position = 0;
                // Contacts follow the current company, and Acme has none.
                Assert.Empty(form.bsContacts);
                form.bsSocietes.RemoveAt(0);
                // After Acme is removed, Globex moves to position 0, and its only contact is
                // deleted before saving.
                form.bsSocietes.Position = 0;
                form.bsContacts.RemoveAt(0);
                Assert.Equal(0, form.Enregistrer());
                Assert.Equal("1 société(s)", form.lblNombre.Text);
                Assert.Empty(((DataTable)form.bsContacts.DataSource).Rows);
            }
        }

        [Fact]
        public void ExportedWorkbookImportsTheSameCompaniesAndContacts()
        {
            string file = Path.Combine(m_Dir, "yoda.xls");
            string[] societes, contacts;
            using (Form1 form = new Form1())
            {
                // The comma in the name and the explicit dates check that such values survive the
                // workbook round trip unchanged.
                AddSociete(form, "Acme, SA", new DateTime(2024, 5, 17));
                AddSociete(form, "Globex", new DateTime(2025, 1, 2));
                Assert.Equal(0, form.Enregistrer());
                AddContact(form, "Dupont", "d@globex.fr");
                Assert.Equal(0, form.Enregistrer());
                Assert.Equal(0, form.Exporter(file));
                societes = Rows(form.bsSocietes);
                contacts = Rows(form.bsContacts);
            }
            // Pointing DataDirectory at a folder not used before makes the importing form start
            // from a database without these rows.
            AppDomain.CurrentDomain.SetData("DataDirectory", m_Dir);
            using (Form1 form = new Form1())
            {
                Assert.Equal(0, form.Importer(file));
                Assert.Equal(societes, Rows(form.bsSocietes));
                Assert.Equal(contacts, Rows(form.bsContacts));
                // A missing workbook gives 1, not 0.
                Assert.Equal(1, form.Importer(Path.Combine(m_Dir, "absent.xls")));
            }
            // A second sheet read by the same MyExcel keeps its own columns alone.
            MyExcel excel = new MyExcel();
            // One BindingSource is reused for both sheets, so a leftover column such as the
            // companies' website would show up in the contacts table.
            System.Windows.Forms.BindingSource sheet = new System.Windows.Forms.BindingSource();
            Assert.Equal(0, excel.Import(file, "[Societes$]", sheet));
            Assert.Equal(0, excel.Import(file, "[Contacts$]", sheet));
            Assert.False(((DataTable)sheet.DataSource).Columns.Contains("website"));
        }

        [Fact]
        public void ResetEmptiesTheDatabase()
        {
            using (Form1 form = new Form1())
            {
                AddSociete(form, "Acme", DateTime.Today);
                Assert.Equal(0, form.Enregistrer());
                Assert.Equal(0, form.Reinitialiser());
                Assert.Equal("0 société(s)", form.lblNombre.Text);
            }
        }

        [Fact]
        public void BrowseFolderIsKeptInTheSessionFile()
        {
            using (Form1 form = new Form1())
            {
                // The "=" in the folder name checks that the key=value session format keeps the
                // whole path, and only the folder of the given file is stored.
                form.GarderDossier(Path.Combine(m_Dir, "a=b", "yoda.xls"));
            }
            CSession session = new CSession();
            Assert.Equal(0, session.Open(m_SessionFile));
            Assert.Equal(Path.Combine(m_Dir, "a=b"), session.GetValue("Excel", "dossier"));
        }
    }
}
