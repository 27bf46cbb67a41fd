/*
 * Runs the customer and note data-access classes against the Firebird database that the xUnit
 * collection fixture hands in. It covers loads by key and by a restricted, ordered model, counts,
 * inserts, updates and deletes with TIME_STAMP concurrency refusals, a cascade through an
 * overridden DeleteAgregate, audit stamps taken from ClientParams.UserID, both history appenders
 * and the per-table cache. Each test takes fresh ClientParams from the fixture and disposes its DA
 * through using. Rows a test changes or deletes are inserted by that test, while the names Alfa,
 * Beta and Gamma rely on rows already in the fixture database.
 */
using System;
using System.Collections;
using System.Data;
using System.Linq;
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess.CommandAppenders.XMLHistorySimple;
using Xunit;

namespace Vision.DataAccess.Tests
{
    /// <summary>Jobs 4-7 on the Firebird server: load, save, audit, history and cache entities.</summary>
    [Collection("Firebird")]
    public class EntityTests
    {
        private readonly FirebirdDatabase m_db;

        public EntityTests(FirebirdDatabase a_db)
        {
            m_db = a_db;
        }

        /// <summary>
        /// Casts every item of a loaded Collection to Customer, which throws InvalidCastException
        /// if any item has another type, and returns an array so that length and order can be
        /// asserted.
        /// </summary>
        private static Customer[] All(Collection a_col)
        {
            return a_col.Cast<Customer>().ToArray();
        }

        /// <summary>
        /// Inserts one customer through a throwaway one-item collection; SaveBase fills in the
        /// generated key, so the returned entity's ID can be used for later loads.
        /// </summary>
        private Customer AddCustomer(CustomerDA a_da, string a_strName, string a_strCity)
        {
            CustomerCollection col = new CustomerCollection();
            Customer cust = (Customer)col.AddNew();
            cust.Name = a_strName;
            cust.City = a_strCity;
            a_da.SaveBase(cust);
            return cust;
        }

        [Fact]
        public void LoadsAllByIdAndByRestrictedOrderedModel()
        {
            using (CustomerDA da = new CustomerDA(m_db.NewClientParams()))
            {
                // Only a lower bound, because other tests in the collection insert and delete
                // customers, so the exact count depends on which tests ran first.
                Assert.True(All(da.Load()).Length >= 3);

                Customer beta = (Customer)da.Load(2).First;
                Assert.Equal("Beta", beta.Name);
                Assert.Equal(DataRowState.Unchanged, beta.State);

                SchemaModel model = da.GetSchemaModelDefault();
                // An equality restriction on city plus a descending order on name (false): of the
                // two Kraków customers, Gamma sorts before Alfa.
                model.Restrict(da.Schema.City, "Kraków");
                model.AddOrderBy(da.Schema.Name, false);
                Assert.Equal(new[] { "Gamma", "Alfa" }, All(da.Load(model)).Select(c => c.Name).ToArray());

                SchemaModel count = da.GetSchemaModelDefault();
                count.Restrict(da.Schema.City, "Kraków");
                Assert.Equal(2, da.GetCount(count));
            }
        }

        [Fact]
        public void SaveInsertsWithGeneratedKeysUpdatesWithTimestampAndDeletes()
        {
            using (CustomerDA da = new CustomerDA(m_db.NewClientParams()))
            {
                CustomerCollection col = new CustomerCollection();
                Customer first = (Customer)col.AddNew();
                first.Name = "Delta";
                Customer second = (Customer)col.AddNew();
                second.Name = "Epsilon";
                // Both new rows are saved in one call and their generated keys are consecutive: if
                // Delta gets 10, Epsilon gets 11. IsType checks that the boxed key is exactly int.
                da.SaveBase(col);
                Assert.IsType<int>(first.ID);
                Assert.Equal((int)first.ID + 1, (int)second.ID);

                // Two separate loads give two entities with the same TIME_STAMP; saving the first
                // moves the stored stamp, which makes the second stale.
                Customer loaded = (Customer)da.Load(first.ID).First;
                Customer stale = (Customer)da.Load(first.ID).First;
                loaded.City = "Poznań";
                da.SaveBase(loaded);
                Assert.Equal("Poznań", ((Customer)da.Load(first.ID).First).City);

                // The row's TIME_STAMP moved on, so the stale copy no longer matches it.
                stale.City = "Łódź";
                Assert.Throws<DataAccessException>(() => da.SaveBase(stale));

                Customer toDelete = (Customer)da.Load(second.ID).First;
                // Delete only marks the entity, and the row is removed when SaveBase runs; after
                // that, a load by that key returns an empty collection.
                toDelete.Delete();
                da.SaveBase(toDelete);
                Assert.True(da.Load(second.ID).IsEmpty);
            }
        }

        /// <summary>A CustomerDA whose customers take their ORDERS rows along when deleted.</summary>
        private class CustomerWithOrdersDA : CustomerDA
        {
            public CustomerWithOrdersDA(ClientParams a_oParams) : base(a_oParams) { }

            /// <summary>
            /// Adds a DELETE of the customer's ORDERS rows to the statement list the delete builds.
            /// It does not call the base method and ignores a_bFromParent. The test below shows
            /// those rows survive a refused customer delete and go once the delete succeeds.
            /// </summary>
            public override void DeleteAgregate(object a_objID, ArrayList a_arlSQL, bool a_bFromParent)
            {
                SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
                sqlFormatter.AddTable("ORDERS");
                sqlFormatter.AddWhere("OR_CUSTOMER_ID", OP_TYPE.EQUAL, a_objID);
                sqlFormatter.UsingParameters = false;
                a_arlSQL.Add(sqlFormatter.ReturnDeleteQuery());
            }

            public int RunForCustomer(object a_oCustomerID, string a_strSql)
            {
                IDbCommand cmd = DbFactory.GetDBCommand();
                cmd.CommandText = a_strSql;
                cmd.Parameters.Add(DbFactory.GetDBParameter("@CU_ID", a_oCustomerID));
                return Convert.ToInt32(a_strSql.StartsWith("INSERT") ? ExecuteCommand(cmd) : LoadScalar(cmd));
            }
        }

        [Fact]
        public void DeleteTakesTheChildRowsAlongButAStaleDeleteTakesNothing()
        {
            using (CustomerWithOrdersDA da = new CustomerWithOrdersDA(m_db.NewClientParams()))
            {
                Customer cust = AddCustomer(da, "Theta", "Sopot");
                da.RunForCustomer(cust.ID, "INSERT INTO ORDERS (OR_CUSTOMER_ID, OR_AMOUNT) VALUES (@CU_ID, 1)");
                const string strCount = "SELECT COUNT(*) FROM ORDERS WHERE OR_CUSTOMER_ID = @CU_ID";
                Customer stale = (Customer)da.Load(cust.ID).First;
                Customer loaded = (Customer)da.Load(cust.ID).First;
                loaded.City = "Hel";
                da.SaveBase(loaded);

                // The row's TIME_STAMP moved on, so the stale copy's delete is refused whole.
                stale.Delete();
                Assert.Throws<DBConcurrencyException>(() => da.SaveBase(stale));
                // After the refusal the ORDERS row inserted above is still counted, so the child
                // delete added by the override did not take effect on its own.
                Assert.Equal(1, da.RunForCustomer(cust.ID, strCount));

                Customer current = (Customer)da.Load(cust.ID).First;
                current.Delete();
                da.SaveBase(current);
                Assert.True(da.Load(cust.ID).IsEmpty);
                // With the current stamp the delete succeeds, and the override's statement has
                // removed the child row as well.
                Assert.Equal(0, da.RunForCustomer(cust.ID, strCount));
            }
        }

        [Fact]
        public void AuditedDAStampsCreatorAndModifierFromUserID()
        {
            ClientParams cp = m_db.NewClientParams();
            // The DA keeps this same ClientParams object, so setting UserID to 9 later is picked
            // up by the next save without a new DA.
            cp.UserID = 7;
            using (NoteDA da = new NoteDA(cp))
            {
                NoteCollection col = new NoteCollection();
                Note note = (Note)col.AddNew();
                note.Text = "first";
                da.SaveBase(note);

                Note loaded = (Note)da.Load(note.ID).First;
                Assert.Equal(7L, loaded.CreatorID);
                Assert.NotEqual(DateTime.MinValue, loaded.Created);

                cp.UserID = 9;
                loaded.Text = "second";
                da.SaveBase(loaded);
                Note modified = (Note)da.Load(note.ID).First;
                Assert.Equal(7L, modified.CreatorID);
                Assert.Equal(9L, modified.ModifierID);
                Assert.NotEqual(DateTime.MinValue, modified.Modified);

                // GetCount writes values into its text: a date, and a field compared with a field.
                SchemaModel count = da.GetSchemaModelDefault();
                // The Created value narrows the count to this note, and its CreatorID 7 differs
                // from its ModifierID 9, so the count is 1.
                count.Restrict(da.Schema.Created, loaded.Created);
                count.Restrict(da.Schema.CreatorID, SchemaModel.OPERATOR.NOT_EQUAL, da.Schema.ModifierID);
                Assert.Equal(1, da.GetCount(count));
            }
        }

        [Fact]
        public void HistoryTableAndHistoryXMLRecordUpdatesAndDeletes()
        {
            ClientParams cp = m_db.NewClientParams();
            using (CustomerDA da = new CustomerDA(cp))
            using (XMLHistorySimpleDA daHistory = new XMLHistorySimpleDA(cp))
            {
                Customer cust = AddCustomer(da, "Zeta", "Opole");
                // Both appenders are attached after the insert, so only the update and the delete
                // that follow are recorded, each by both appenders.
                da.SetCommandAppenderEvents(new HistoryTable(cp, "CUSTOMER_HIST"));
                da.SetCommandAppenderEvents(new HistoryXML(daHistory));

                Customer loaded = (Customer)da.Load(cust.ID).First;
                loaded.City = "Tarnów";
                da.SaveBase(loaded);
                Customer toDelete = (Customer)da.Load(cust.ID).First;
                toDelete.Delete();
                da.SaveBase(toDelete);

                DataTable hist = da.LoadDataTable(
                    "SELECT CU_CITY FROM CUSTOMER_HIST WHERE CU_ID = " + cust.ID + " ORDER BY CU_HIST_TIME");
                // Each history row holds the customer as it was before the change: the update from
                // Opole records Opole, and the delete records Tarnów.
                Assert.Equal(new[] { "Opole", "Tarnów" }, hist.Rows.Cast<DataRow>().Select(r => (string)r[0]).ToArray());

                SchemaModel model = daHistory.GetSchemaModelDefault();
                model.Restrict(daHistory.Schema.ID, cust.ID);
                // Restricting by the customer's key gives one XML entry per recorded change, each
                // labelled CUSTOMER.
                XMLHistorySimpleEntity[] xml = daHistory.Load(model).Cast<XMLHistorySimpleEntity>().ToArray();
                Assert.Equal(2, xml.Length);
                Assert.All(xml, x => Assert.Equal("CUSTOMER", x.EntityUnique));
                Assert.Contains(xml, x => x.VersionXML.Contains("Opole"));
                Assert.Contains(xml, x => x.VersionXML.Contains("Tarnów"));
            }
        }

        [Fact]
        public void LoadByIdIsServedFromTheCache()
        {
            ClientParams cp = m_db.NewClientParams();
            using (CustomerDA da = new CustomerDA(cp))
            {
                Customer cached = (Customer)da.Load(1).First;
                cached.Name = "from cache";
                CacheObjectStruct table = new CacheObjectStruct();
                table.CacheEntity[1] = cached;
                // The cache hangs on the ClientParams, keyed by the DA's table name and then by
                // entity key, and is read at load time. The renamed entity is never saved, so
                // getting that same instance back proves the load came from the cache.
                cp.Cache.CacheElements[da.GetTableName()] = table;

                Assert.Same(cached, da.Load(1).First);
                // Key 2 is not in the cached table, so this load goes to the database.
                Assert.Equal("Beta", ((Customer)da.Load(2).First).Name);
            }
        }
    }
}
