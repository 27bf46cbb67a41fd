/*
 * Checks how ClientParams picks a data source type, either from the keywords of a connection
 * string or from a provider name given to CreateFromSettings, and how its static lookups give a
 * source type's dialects and default dialect, and a dialect's family.
 */
using Vision.DataAccess;
using Xunit;
using DataSourceTypes = Vision.DataAccess.ClientParams.DataSourceTypes;
using DialectTypes = Vision.DataAccess.ClientParams.DialectTypes;
using DialectFamily = Vision.DataAccess.ClientParams.DialectFamily;

namespace Vision.DataAccess.Tests
{
    /// <summary>Job 1: a provider picked from a connection string or a provider name.</summary>
    public class ClientParamsTests
    {
        /// <summary>
        /// A Provider keyword chooses among the OLE DB types by its value, and a Driver keyword
        /// gives Odbc. A string with only User ID, Data Source and Password gives Oracle, and
        /// keywords it does not know (Host, Username) give None.
        /// </summary>
        [Theory]
        [InlineData("Data Source=srv\\sql2005;Initial Catalog=db;Integrated Security=SSPI;", DataSourceTypes.SqlServer)]
        [InlineData("Provider=SQLOLEDB;Data Source=srv;User ID=u;Password=p;", DataSourceTypes.SqlOleDB)]
        [InlineData("Provider=Microsoft.Jet.OLEDB.4.0;Data Source=a.mdb;", DataSourceTypes.OleDb)]
        [InlineData("Provider=IBMDADB2;Data Source=db;User ID=u;Password=p;", DataSourceTypes.OleDbDb2)]
        [InlineData("Driver={PostgreSQL Unicode};Server=127.0.0.1;Database=vda;", DataSourceTypes.Odbc)]
        [InlineData("User ID=u;Data Source=alias;Password=p;", DataSourceTypes.Oracle)]
        [InlineData("Host=h;Database=d;Username=u;", DataSourceTypes.None)]
        public void RecognisesSourceTypeFromConnectionString(string a_strConnect, DataSourceTypes a_expected)
        {
            Assert.Equal(a_expected, new ClientParams(a_strConnect).SourceType);
        }

        [Fact]
        public void CreateFromSettingsMapsProviderNames()
        {
            // The connection string is the same x in every call, so only the provider name decides
            // the type; a bare lowercase oracle is enough for Oracle.
            Assert.Equal(DataSourceTypes.Firebird, ClientParams.CreateFromSettings("FirebirdSql.Data.FirebirdClient", "x").SourceType);
            Assert.Equal(DataSourceTypes.SqlServer2008, ClientParams.CreateFromSettings("System.Data.SqlClient", "x").SourceType);
            Assert.Equal(DataSourceTypes.Oracle, ClientParams.CreateFromSettings("oracle", "x").SourceType);
        }

        [Fact]
        public void DialectsAndFamiliesComeFromTheAttributes()
        {
            // Compared as arrays, so the order of the dialects matters as well as which ones come
            // back.
            Assert.Equal(new[] { DialectTypes.MsSql2005, DialectTypes.MsSql2000 }, ClientParams.GetDialectByDataSource(DataSourceTypes.SqlServer2005));
            Assert.Equal(DialectTypes.MsSql2008, ClientParams.GetDefaultDialect(DataSourceTypes.SqlServer2008));
            Assert.Equal(DialectTypes.Oracle8i, ClientParams.GetDefaultDialect(DataSourceTypes.Oracle));
            // Odbc has no default dialect, and None in turn maps to no family.
            Assert.Equal(DialectTypes.None, ClientParams.GetDefaultDialect(DataSourceTypes.Odbc));
            Assert.Equal(DialectFamily.Oracle, ClientParams.GetFamilyByDialect(DialectTypes.Oracle10g));
            Assert.Equal(DialectFamily.Firebird, ClientParams.GetFamilyByDialect(ClientParams.GetDefaultDialect(DataSourceTypes.Firebird)));
            Assert.Equal(DialectFamily.None, ClientParams.GetFamilyByDialect(DialectTypes.None));
        }
    }
}
