using System;
using Oracle.ManagedDataAccess.Client;
using Vision.DataAccess.DBSchemaInfo;
using Vision.DataAccess.DbExceptionClassifiers;
using Vision.Environment.SettingHint;
using Vision.Environment.SettingsImplementationFactory;
using Xunit;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// The parts that run on the stand-ins of stubs/: the OracleManaged factory family, and job 13
    /// through the DBConnString settings hint.
    /// </summary>
    [Collection("Firebird")]
    public class StandInTests
    {
        /// <summary>A caller's settings: values by number, descriptors by name.</summary>
        private class Settings : IImplementationInstance, ISettingsData
        {
            /// <summary>
            /// A name's index is both the descriptor's Number and the slot in m_arrValues; an
            /// unknown name gets Number -1 from Array.IndexOf, and GetValue(-1) would then throw
            /// IndexOutOfRangeException.
            /// </summary>
            private readonly string[] m_arrNames = { "Connection", "SourceType" };
            private readonly object[] m_arrValues;

            public Settings(object a_oConnection, object a_oSourceType)
            {
                // The connection goes in slot 0 and the source type in slot 1, in the order of
                // m_arrNames.
                m_arrValues = new[] { a_oConnection, a_oSourceType };
            }

            /// <summary>
            /// Returns the object itself, so the hint looks up descriptors and values on the same
            /// object.
            /// </summary>
            public ISettingsData Data { get { return this; } }
            public object GetValue(int a_iNumber) { return m_arrValues[a_iNumber]; }

            public SettingPropertyDescriptor GetDescriptor(string a_strName)
            {
                return new SettingPropertyDescriptor(Array.IndexOf(m_arrNames, a_strName), a_strName);
            }
        }

        /// <summary>
        /// Number 0 is the slot of Connection in Settings.
        /// </summary>
        private static readonly SettingPropertyDescriptor Sm_pdConnection = new SettingPropertyDescriptor(0, "Connection");

        [Fact]
        public void OracleManagedFactoryBuildsItsPartsAndFailsToOpenWithoutAServer()
        {
            DBClassFactory factory = DBObjects.GetDbFactory(new ClientParams(ClientParams.DataSourceTypes.OracleManaged,
                "User Id=scott;Password=tiger;Data Source=orcl"));
            Assert.IsType<OracleManagedDBFactory>(factory);
            Assert.IsType<OracleSqlFormatter>(factory.GetFormatterInstance());
            Assert.IsType<OracleManagedDBSequencer>(factory.GetSequencerInstance());
            // The Data Source value orcl becomes the server info's Name without any server being
            // contacted.
            Assert.Equal("orcl", Assert.IsType<OracleManagedServerInfo>(factory.ServerDbInfo).Name);

            // Reading SchemeInfoSource is what tries to reach the server here, and it throws.
            OracleException exc = Assert.Throws<OracleException>(() => factory.SchemeInfoSource);
            Assert.Same(exc, factory.ExceptionClassifier.FindDbException(new DataAccessException("outer", exc)));
            Assert.Equal(DbExceptionClass.OTHER_ERROR, factory.ExceptionClassifier.ClassifyException(exc));
            // CheckConnection reports the failure as false rather than throwing.
            Assert.False(factory.CheckConnection());
        }

        [Fact]
        public void DBConnStringChecksTheConnectionOfASetting()
        {
            // SourceType names the setting that holds the source type. The hint reads it through
            // GetDescriptor and then GetValue, which is slot 1 here, and it is given both as a
            // string and, further down, as an enum value.
            DBConnString hint = new DBConnString(true, "SourceType");
            Assert.Null(hint.CheckBasic(new Settings(FirebirdDatabase.ConnectionString, "Firebird"), Sm_pdConnection));
            // The same hint reads its setting anew, so a changed source type is the one checked.
            Assert.Contains("(SqlServer) : ", hint.CheckBasic(new Settings(SqlFormatterTests.Cm_strSqlServer, "SqlServer"), Sm_pdConnection).Message);

            SettingCheckResult wrongDb = new DBConnString(false, "SourceType").CheckBasic(
                new Settings(FirebirdDatabase.ConnectionString.Replace("test.fdb", "none.fdb"), ClientParams.DataSourceTypes.Firebird),
                Sm_pdConnection);
            // This hint was built with false, so its failure is a warning; the flag follows the
            // hint's constructor argument.
            Assert.False(wrongDb.Error);
            Assert.Contains("(Firebird) : ", wrongDb.Message);
            Assert.Contains("none.fdb", wrongDb.Message);

            SettingCheckResult notString = hint.CheckBasic(new Settings(42, "Firebird"), Sm_pdConnection);
            // The connection value 42 is not a string, so the check fails before connecting, as an
            // error because this hint was built with true. Its message ends with the type name
            // System.Int32.
            Assert.True(notString.Error);
            Assert.Same(Sm_pdConnection, notString.Descriptor);
            Assert.EndsWith(typeof(int).FullName, notString.Message);
        }
    }
}
