/*
 * Checks result codes and parsing in the helper classes: LibSQL against a Jet database in a
 * temporary folder, Tools reading volumes and ini settings, and CSession's once-a-day date check.
 * Parallel runs are disabled for the assembly because these classes and FormTests share AppDomain
 * data and a session file.
 */
using System;
using System.IO;
using Fendatra;
using GP;
using Xunit;
using ZentaLin;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace YODA.Tests
{
    public class RuleTests : IDisposable
    {
        readonly string m_Dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
        }

        [Fact]
        public void LibSqlResultCodes()
        {
            LibSQL sql = new LibSQL();
            sql.SetConnexionString("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + Path.Combine(m_Dir, "rules.mdb"));
            Assert.Equal(0, sql.Open());
            // Opening an already open connection returns 2.
            Assert.Equal(2, sql.Open());
            Assert.Equal(0, sql.CreateTables());
            // No row (an empty table grouped) gives -1.
            Assert.Equal(-1, sql.GetCount("t_societes GROUP BY id"));
            // A new company with its name and website alone.
            Assert.Equal(0, sql.ReplaceSociete(0, "Acme", "acme.fr"));
            Assert.Equal(0, sql.DropTables());
            // Dropping tables that are already gone gives 198.
            Assert.Equal(198, sql.DropTables());
            Assert.Equal(0, sql.CreateTables());
            Assert.Equal(0, sql.NonQuery("DROP TABLE `t_contacts`"));
            // With only t_contacts dropped by hand, DropTables returns 99.
            Assert.Equal(99, sql.DropTables());
            sql.Close();
        }

        [Fact]
        public void ToolsReadVolumesAndSettings()
        {
            // The "m3" suffix is stripped: "12m3" gives 12.
            Assert.Equal(12, Tools.ConvM3ToInt("12m3"));
            string file = Path.Combine(m_Dir, "yoda.ini");
            File.WriteAllText(file, "[Connection]\nPassword = a=b\n");
            Assert.Equal(0, Tools.ConfigIniFile(file, false));
            // Lowercase section and key still find the value, the spaces around "=" are trimmed,
            // and only the first "=" separates key from value.
            Assert.Equal("a=b", Tools.ParamIniFile("connection", "password"));
        }

        [Fact]
        public void DateHasChangedOnlyOnceADayWhenTheFileHasNoDate()
        {
            string file = Path.Combine(m_Dir, "session.ini");
            File.WriteAllText(file, "[Excel]\ndossier=\n");
            CSession session = new CSession();
            Assert.Equal(0, session.Open(file));
            Assert.True(session.DateHasChanged());
            Assert.False(session.DateHasChanged());
            session = new CSession();
            session.Open(file);
            // A new session on the same file also reports no change, so the first call must have
            // written today's date to the file.
            Assert.False(session.DateHasChanged());
        }
    }
}
