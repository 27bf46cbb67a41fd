/*
 * Checks code that needs SQL Server, an assembly file or a provider assembly by letting it run
 * until the provider or loader fails. A SqlException from the SQL Server parameters of
 * SqlFormatterTests shows the code reached the server. MemObjectLock is checked in full over fresh
 * in-memory containers, and DBObjectLock also on two Firebird clients from the fixture.
 * Connection-string parsing and factory loading run with no server.
 */
using System;
using System.Collections;
using System.Data.SqlClient;
using System.IO;
using Vision.DataAccess.ObjectLock;
using Xunit;
using DataSourceTypes = Vision.DataAccess.ClientParams.DataSourceTypes;

namespace Vision.DataAccess.Tests
{
    /// <summary>
    /// Jobs 10-12, 25 and the server info of job 15, whose servers or assemblies are not here: what runs before the server,
    /// and the provider's or loader's own error where it is reached (SQL Server on a closed port);
    /// DBObjectLock also on Firebird, against the fixture's lock procedures.
    /// </summary>
    [Collection("Firebird")]
    public class FollowedJobsTests
    {
        private readonly FirebirdDatabase m_db;

        public FollowedJobsTests(FirebirdDatabase a_db)
        {
            m_db = a_db;
        }

        private static ClientParams NewSqlServerParams()
        {
            return SqlFormatterTests.NewClientParams(DataSourceTypes.SqlServer);
        }

        [Fact]
        public void BulkInsertOpensTheClientConnectionFirst()
        {
            // The constructor alone throws SqlException, so BulkInsert reaches the server while it
            // is being built.
            Assert.Throws<SqlException>(() => new BulkInsert(NewSqlServerParams()));
        }

        [Fact]
        public void MemObjectLockLocksRefusesOthersAndUnlocks()
        {
            // Fresh, empty containers, so no lock or history from another test is seen.
            MemObjectLock oLock = new MemObjectLock(new Hashtable(), new ArrayList());
            Guid gClass = Guid.NewGuid();
            Guid gAnnSession = Guid.NewGuid();
            LockObj loAnn = new LockObj(7, Guid.Empty, gClass, "ann", gAnnSession);
            LockObj loBob = new LockObj(7, Guid.Empty, gClass, "bob", Guid.NewGuid());

            // TryLock answers false when it took the lock, true when someone else holds it.
            Assert.False(oLock.TryLock(loAnn, "test", "edit"));
            Assert.True(oLock.IsLockFor(loAnn));
            Assert.False(oLock.IsLockForOrFree(loBob));
            // A refused TryLock writes the holder's user and session back into the caller's
            // LockObj, which is how the second user learns who holds item 7.
            Assert.True(oLock.TryLock(loBob, "test", "edit"));
            Assert.Equal("ann", loBob.UserId);
            Assert.Equal(gAnnSession, loBob.SessionGuid);
            Assert.Single(oLock.GetClassLocks(gClass).Rows);

            oLock.RemoveLock(loAnn, "test", "saved");
            string strMessage;
            // After a removal with a reason, IsLockFor for the old owner is false, and its message
            // carries that reason.
            Assert.False(oLock.IsLockFor(loAnn, out strMessage));
            Assert.Contains("saved", strMessage);
            // The overload without reason texts also returns false on success, so the freed item
            // goes to the second user.
            Assert.False(oLock.TryLock(new LockObj(7, Guid.Empty, gClass, "bob", Guid.NewGuid())));
            Assert.Equal(2, oLock.GetLockHistory(gClass, "ann").Rows.Count);
        }

        [Fact]
        public void DBObjectLockAsksItsProcedureOnTheClientConnection()
        {
            DBObjectLock oLock = new DBObjectLock(NewSqlServerParams());
            // Building DBObjectLock does not contact the server; only TryLock, which calls the
            // lock procedure over the client connection, raises SqlException.
            Assert.Throws<SqlException>(() => oLock.TryLock(new LockObj(7, Guid.Empty, Guid.NewGuid(), "ann", Guid.NewGuid())));
        }

        [Fact]
        public void DBObjectLockRefusesAnotherUserUntilReleased()
        {
            // Separate ClientParams make these two locks act as two clients of the same Firebird
            // lock procedures.
            using (DBObjectLock oAnn = new DBObjectLock(m_db.NewClientParams()))
            using (DBObjectLock oBob = new DBObjectLock(m_db.NewClientParams()))
            {
                LockObj loAnn = new LockObj(7, Guid.Empty, Guid.Empty, "ann", Guid.NewGuid());
                LockObj loBob = new LockObj(7, Guid.Empty, Guid.Empty, "bob", Guid.NewGuid());
                LockObj loProbe = new LockObj(7, Guid.Empty, Guid.Empty, "eve", Guid.NewGuid());
                // A free item has no owner: the procedure gives a database null.
                Assert.False(oBob.GetLockOwner(loProbe));
                // TryLock answers false when it took the lock, true when someone else holds it.
                Assert.False(oAnn.TryLock(loAnn));
                // GetLockOwner fills the probe's UserId with the current holder.
                Assert.True(oBob.GetLockOwner(loProbe));
                Assert.Equal("ann", loProbe.UserId);
                Assert.True(oBob.TryLock(loBob));
                oAnn.RemoveLock(loAnn);
                Assert.False(oBob.TryLock(loBob));
                Assert.True(oBob.IsLockFor(loBob));
            }
        }

        [Fact]
        public void AsmDeployerNeedsTheAssemblyFileThenTheServer()
        {
            // The connection is never opened: the constructor fails on the missing file first, and
            // only Deploy reaches the server.
            using (SqlConnection conn = new SqlConnection(SqlFormatterTests.Cm_strSqlServer))
            {
                const string strMissing = "/nonexistent/Clr.dll";
                // Assert.Throws<Exception> needs the exact type Exception, not a subclass, and the
                // message must name the missing path.
                Assert.Contains(strMissing, Assert.Throws<Exception>(() => new AsmDeployer(strMissing, conn)).Message);

                AsmDeployer deployer = new AsmDeployer(typeof(FollowedJobsTests).Assembly.Location, conn);
                Assert.Throws<SqlException>(() => deployer.Deploy("dbo", PERMISSION.SAFE));
            }
        }

        [Theory]
        [InlineData(DataSourceTypes.SqlServer, "Data Source=srv;Initial Catalog=vda;User ID=vda;Password=p=1")]
        [InlineData(DataSourceTypes.Oracle, "Data Source=srv;User Id=vda;Password=p=1")]
        [InlineData(DataSourceTypes.Firebird, "DataSource=srv;Database=vda;User ID=vda;Password=p=1")]
        public void ServerInfoReadsAValueThatHoldsAnEqualsSign(DataSourceTypes a_eType, string a_strConnect)
        {
            // ServerDbInfo splits each pair at its first equals sign only, so Password=p=1 yields
            // p=1, whichever way the provider spells the server key.
            DBClassFactory factory = DBObjects.CreateDBFactory(new ClientParams(a_eType, a_strConnect));
            Assert.Equal("srv", factory.ServerDbInfo.Name);
            Assert.Equal("p=1", factory.ServerDbInfo.Password);
        }

        [Theory]
        [InlineData(DataSourceTypes.IbmDb2v8, "IbmDb2")]
        [InlineData(DataSourceTypes.Postgres_npgsql, "NpgsqlFormatter")]
        [InlineData(DataSourceTypes.MySql, "mysqlformatter")]
        [InlineData(DataSourceTypes.MongoDB, "VTS2.Profiles.MongoDB")]
        public void CreateDBFactoryLoadsOtherFactoriesByAssemblyName(DataSourceTypes a_eType, string a_strAssembly)
        {
            // No server is contacted: CreateDBFactory tries to load the factory assembly for the
            // source type, and the FileNotFoundException names it as the data gives it.
            FileNotFoundException ex = Assert.Throws<FileNotFoundException>(
                () => DBObjects.CreateDBFactory(new ClientParams(a_eType, "Server=127.0.0.1;Database=vda")));
            Assert.Equal(a_strAssembly, ex.FileName);
        }
    }
}
