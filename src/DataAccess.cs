using System;
using System.Collections;
using System.Data;
using System.IO;
using Vision.DataAccess.CommandAppenders;
using Vision.DataAccess.EntityFeatures;

namespace Vision.DataAccess
{
    [Serializable]
    public abstract class DataAccess : DataAccessCommon, IDisposable
    {
        protected VDBTable m_oVDBTable;
        public const int Cm_nEntityClassID = 0;

        #region Allow Reload
        private bool m_bAllowReload;

        /// <summary>
        /// Czy po zapisaniu do bazy ma byc przeladowany z bazy zapisywany rekord; default false
        /// </summary>
        public bool AllowReload { get { return m_bAllowReload; } set { m_bAllowReload = value; } }
        #endregion

        /// <summary>
        /// Set by AddFieldToUpdate and never reset in this class, so once true it stays true for
        /// later commands of this instance.
        /// </summary>
        protected bool m_bFieldsUpdated = false;

        /// <summary>
        /// Musi być implementowana. Tworzy obiekt klasy Entity z danymi z wiersza wskazanego przez zmienną
        /// indeksową, która też musi być zmienioną.
        /// Ponieważ klasa musi zwracać typ dziedziczący z Collection, to zwraca typ "Collection".
        /// Entity w konstruktorze rejestruje się w parencie.
        /// Obsługuje master-detail, gdy parentem są kolejno rekordy z nadrzędnej tabeli. Wypełnia tylko pola
        /// wywołanej klasy Entity.
        /// <param name="a_enParent">Parent dla tworzonej kolekcji</param>
        /// <param name="a_dtData">Tabela z danymi - powinna wskazywać na właściwy rekord</param>
        [Obsolete("Powiązania Entity z System.Data zostaną usunięte lub schowane. Nie jest to rekomendowany sposób tworzenia obiektów. Powstanie klasa MapRelationalToEntities")]
        public abstract Collection NewCollection(Entity a_enParent, DataTable a_dtData);
        #region Constructor & Destructor
        /// <summary>
        /// Default constructor.
        /// </summary>
        protected DataAccess(ClientParams a_oParams) : base(a_oParams)
        {
        }
        private void DisposeDatabaseObjects()
        {
            if (m_oParams != null)
            {
                // Called from both Dispose and the finalizer; SuppressFinalize keeps it from
                // running twice after Dispose.
                DBObjects.VoteCloseConnection(m_oParams, this);
            }
        }
        /// <summary>
        /// Destruktor dispozer wypełniający zmienne database-related
        /// </summary>
        public void Dispose()
        {
            DisposeDatabaseObjects();
            GC.SuppressFinalize(this);
        }
        ~DataAccess()
        {
            DisposeDatabaseObjects();
        }
        #endregion

        /// <summary>
        /// Metoda ułatwiająca korzystanie z klasy Collection poprzez 
        /// niepodawanie drugiego parametru. Powoduje utworzenie pustej
        /// kolekcji.
        /// <param name="a_enParent">Parent dla tworzonej kolekcji</param>
        /// <returns>
        /// Pusta instancja klasy Collection
        /// </returns>
        /// </summary>
        public Collection NewCollection(Entity a_enParent)
        {
            return NewCollection(a_enParent, null);
        }

        /// <summary>
        /// Metoda tworząca nową wartość klucza dla rekordu
        /// </summary>
        /// <returns></returns>
        public virtual object CreatePrimaryKey()
        {
            return null;
        }

        /// <summary>
        /// Init common insert update functionality that is common where fields are - defined by Audited etc
        /// </summary>
        public virtual void InitInsertUpdate(SqlFormatter a_sqlFormatter, Entity a_Entity)
        {
            string strPrefix = GetTablePrefix();
            if ((a_Entity is IEntityAudited || a_Entity is IEntityAudit))
            {
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "CREATOR_ID", a_Entity);
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "CREATED", a_Entity);
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "MODIFIER_ID", a_Entity);
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "MODIFIED", a_Entity);
            }
            if (a_Entity is IEntityIndexed)
            {
                //indexed fields
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "INDEX", a_Entity);
            }
            if (a_Entity is IEntityWithDeletion)
            {
                //deletion fields
                AddFieldToUpdate(a_sqlFormatter, strPrefix + "DELETED", a_Entity);
            }
        }

        /// <summary>
        /// Pobiera nazwę tabeli
        /// </summary>
        /// <returns>Nazwę tabeli</returns>
        public virtual string GetTableName()
        {
            return m_oVDBTable.TableName;
        }

        /// <summary>
        /// Pobiera nazwę prefiksu
        /// </summary>
        /// <returns>PRefiks</returns>
        public virtual string GetTablePrefix()
        {
            return m_oVDBTable.Prefix;
        }

        /// <summary>
        /// Pobranie kolekcji z bazy danych
        /// <param name="a_oID">Identyfikator elementu</param>
        /// <returns>Obiekt typu Collection z załadowanymi danymi</returns>
        /// </summary>
        public Collection Load(object a_oID)
        {
            return Load(a_oID, GetSchemaModelDefault());
        }

        /// <summary>
        /// Pobiera element na podstawie identyfikatora
        /// <param name="a_oID">Identyfikator listy</param>
        /// <param name="a_oSchModel">Model z filtrami, oraz prefiksami tabel. Model nie może być pusty. </param>
        /// <returns>Kolekcja posiadająca załadowany obiekt</returns>
        /// </summary>
        public Collection Load(object a_oID, SchemaModel a_oSchModel)
        {
            // A cache hit returns a one-element collection without restricting the model; on a
            // miss the model is restricted to the key and loaded from the database.
            if (m_oParams.Cache.IsCached(a_oSchModel))
            {
                Entity cached = null;
                m_oParams.Cache.GetFromCache(m_oParams, a_oSchModel, ref cached, a_oID);
                if (cached != null)
                {
                    Collection col = NewCollection(null);
                    col.Add(cached);
                    return col;
                }
            }
            // The null check comes after the cache lookup, so a null model reaches IsCached first.
            if (a_oSchModel == null) throw new ArgumentNullException();
            // Restrict changes the caller's model, so reusing the same model keeps the key
            // restriction.
            a_oSchModel.Restrict(m_oVDBTable.PrimaryKey, a_oID);
            Collection ret = Load(a_oSchModel);
            return ret;
        }

        /// <summary>
        /// Load all collection
        /// </summary>
        /// <returns>Collection with all data</returns>
        public Collection Load()
        {
            return Load(GetSchemaModelDefault());
        }

        /// <summary>
        /// Load all collection by sql formatter
        /// 
        /// </summary>
        /// <param name="a_oSchModel"></param>
        /// <returns></returns>
        public virtual Collection Load(SchemaModel a_oSchModel)
        {
            if (a_oSchModel == null)
            {
                throw new ArgumentNullException("a_oSchModel", Properties.Resources.Schema_danych_przekazana_do_po);
            }
            // Loads always mark the model as cacheable, while GetCount turns the cache off.
            a_oSchModel.UseCache = true;
            Collection retVal = ExecuteLoad(a_oSchModel);
            LoadRelatedCollections(retVal, a_oSchModel);
            return retVal;
        }

        protected virtual Collection ExecuteLoad(SchemaModel a_oSchModel)
        {
            IDbCommand comm = DbFactory.GetDBCommand();
            InitLoadCommand(comm, a_oSchModel);
            // An empty command text means the model produced no query; an empty collection is
            // returned instead of executing.
            if (comm.CommandText == string.Empty)
                return NewCollection(null);
            DataTable dtTarget = LoadDataTable(comm);

            Collection retVal = NewCollection(null, dtTarget);
            //WZOREK!!! ENumerujemy wszystko z kolekcji!
            foreach (Entity ent in retVal)
            {
                AssignValues(ent, a_oSchModel);
                // Freshly loaded rows are accepted so they count as Unchanged and are not written
                // back on the next save.
                ent.DtRow.AcceptChanges();
            }
            return retVal;
        }

        protected virtual void InitLoadCommand(IDbCommand a_command, SchemaModel a_oSchModel)
        {
            SqlFormatter sqlObj = m_dbFactory.GetFormatterInstance();

            a_oSchModel.FillSqlFormatter(sqlObj, true);
            sqlObj.FillSelectCommand(a_command);
        }

        public object LoadScalar(SchemaModel a_oSchModel)
        {
            if (a_oSchModel == null)
            {
                throw new ArgumentNullException("a_oSchModel", Properties.Resources.Parametr_funkcji_LoadScalar_ni);
            }

            SqlFormatter sqlObj = m_dbFactory.GetFormatterInstance();
            a_oSchModel.FillSqlFormatter(sqlObj, true);
            return LoadScalar(sqlObj);
        }
        public int GetCount(SchemaModel a_oSchModel)
        {
            if (a_oSchModel == null)
            {
                throw new ArgumentNullException("a_oSchModel", Properties.Resources.Parametr_funkcji_GetCount_nie_);
            }

            a_oSchModel.UseCache = false;
            SqlFormatter sqlObj = m_dbFactory.GetFormatterInstance();
            a_oSchModel.FillSqlFormatter(sqlObj, false);

            string sqlQuery = sqlObj.ReturnSelectQuery(SqlFormatter.SELECT_TYPE.COUNT);
            // Convert.ToInt32 throws if the count exceeds int range or the scalar cannot be
            // converted.
            return Convert.ToInt32(LoadScalar(sqlQuery));
        }
        /// <summary>
        /// Metoda odpowiedzialna za przypisanie wartości z rekordu do elementu listy
        /// </summary>
        /// <param name="a_entity"></param>
        /// <param name="a_model"></param>
        public virtual void AssignValues(Entity a_entity, SchemaModel a_model)
        {
        }

        /// <summary>
        /// Fill formatter by total element's(records) parameters
        /// </summary>
        /// <param name="a_formatter"></param>
        public virtual void RestrictByParams(SqlFormatter a_formatter, string a_strAlias, SchemaModel a_modelSchema)
        {
        }

        #region Collection Related

        /// <summary>
        /// Wypełnia elementy potomne dla każdego rekordu z przyjetej kolekcji 
        /// oraz model do filtrowania (opcjonalnie, może być null)
        /// </summary>
        public void LoadRelatedCollections(Collection a_colEntity, SchemaModel a_oModel)
        {
            if (a_colEntity == null) return;

            foreach (Entity ent in a_colEntity)
            {
                LoadRelatedCollections(ent, a_oModel);
            }
        }
        /// <summary>
        /// Wypełnia elementy potomne dla każdego rekordu przyjętego elementu 
        /// oraz model do filtrowania (opcjonalnie, może być null)
        /// </summary>
        public virtual void LoadRelatedCollections(Entity a_Entity, SchemaModel a_oModel)
        {
        }

        /// <summary>
        /// Funkcaj odpowiedzialna za wypelnienie relacji oraz zapisanie ich w bazie danych
        /// </summary>
        /// <param name="a_Entity"></param>
        public virtual void SaveRelation(Entity a_Entity, VDBRelation a_Relation)
        {
        }

        protected void SaveRelationBase(IEntityWithID a_MasterEntity, Collection a_SlaveEntities, VDBRelation a_Relation, bool a_bInitTrans)
        {
            try
            {
                if (a_bInitTrans)
                {
                    PrepareTransaction();
                }

                if (a_Relation == null || a_MasterEntity == null) throw new ArgumentNullException();

                SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
                sqlFormatter.AddTable(a_Relation.DstField.SrcTable.TableName);
                // All existing link rows for the master are removed first, so the saved links
                // equal exactly the given slave collection.
                sqlFormatter.AddWhere(a_Relation.DstField.Name, a_MasterEntity.ID);
                sqlFormatter.ClearParameters();
                Delete(sqlFormatter, false);

                using (IDbCommand comm = m_dbFactory.GetDBCommand())
                {
                    HookUpOpenConnection(comm);
                    sqlFormatter = m_dbFactory.GetFormatterInstance();
                    sqlFormatter.AddTable(a_Relation.DstField.SrcTable.TableName);
                    // The first relation's source field is added with a placeholder 0; its
                    // parameter is overwritten per slave before each execute.
                    sqlFormatter.AddField(a_Relation.DstField.SrcTable.Relations[0].SrcField.Name, 0);
                    sqlFormatter.AddField(a_Relation.DstField.Name, a_MasterEntity.ID);
                    sqlFormatter.FillInsertCommand(comm);
                    // The null check runs after the delete, so with an outer transaction the old
                    // links stay deleted unless the caller rolls back.
                    if (a_SlaveEntities == null) throw new ArgumentNullException();

                    foreach (Entity ent in a_SlaveEntities)
                    {
                        ((IDataParameter)comm.Parameters[sqlFormatter.GetParameter(a_Relation.DstField.SrcTable.Relations[0].SrcField.Name)]).Value = GetSlaveEntityKey(a_Relation, ent);
                        comm.ExecuteNonQuery();
                    }
                }

                if (a_bInitTrans)
                {
                    FinishTransaction(true);
                }
            }
            catch
            {
                if (a_bInitTrans)
                {
                    FinishTransaction(false);
                }
                throw;
            }
        }

        protected virtual object GetSlaveEntityKey(VDBRelation a_Relation, Entity a_SlaveEntity)
        {
            return ((IEntityWithID)a_SlaveEntity).ID;
        }
        #endregion

        /// <summary>
        /// Restricting all transfers for formatter executing usually on Update/Delete/Select
        /// </summary>
        /// <param name="a_formater">Sqlformatter</param>
        /// <param name="a_entity">Restricting entity</param>
        protected virtual void RestrictToCurrentEntity(SqlFormatter a_formater, Entity a_entity)
        {
            if (a_entity is IEntityWithID)
            {
                IEntityWithID entityWithID = a_entity as IEntityWithID;
                if (entityWithID != null)
                {
                    // Rows are matched by primary key and, for timestamped entities, by timestamp
                    // too, so a concurrent change makes the update or delete affect no rows.
                    a_formater.AddWhere(string.Format("{0} = {1}", GetTablePrimaryKey(), a_formater.GetParameter("SQLID")));
                    a_formater.AddParameter("SQLID", entityWithID.ID);
                }
            }
            else
            {
                // Entities without an ID cannot be pinned to one row, so updates and deletes on
                // them are refused.
                throw new DataAccessException("Brak możliwości wybrania elementu z bazy");
            }

            if (a_entity is IEntityWithTimestamp)
            {
                IEntityWithTimestamp entityWithTIMESTAMP = a_entity as IEntityWithTimestamp;
                if (entityWithTIMESTAMP != null)
                {
                    a_formater.AddWhere(string.Format("{0} = {1}", GetTableTimeStamp(), a_formater.GetParameter("SQLTIMESTAMP")));
                    a_formater.AddParameter("SQLTIMESTAMP", entityWithTIMESTAMP.TimeStamp);
                }
            }
        }

        public virtual void Reload(IDbCommand a_dbComm, Entity a_entity)
        {
            if (a_entity == null)
            {
                throw new ArgumentNullException();
            }
            if (a_entity is IEntityWithTimestamp)
            {
                IEntityWithTimestamp entityWithTIMESTAMP = a_entity as IEntityWithTimestamp;
                if (entityWithTIMESTAMP != null)
                {
                    if (a_dbComm == null)
                    {
                        throw new ArgumentNullException();
                    }
                    // The command is reused from the insert or update, so its old parameters must
                    // be cleared before the select.
                    a_dbComm.Parameters.Clear();

                    SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();

                    sqlFormatter.AddTable(GetTableName());
                    sqlFormatter.AddField(GetTableTimeStamp());


                    if (a_entity is IEntityWithID)
                    {
                        sqlFormatter.AddWhere(string.Format("{0} = {1}", GetTablePrimaryKey(), sqlFormatter.GetParameter("SQLID")));
                        sqlFormatter.AddParameter("SQLID", ((IEntityWithID)a_entity).ID);
                    }

                    a_dbComm.CommandText = sqlFormatter.ReturnSelectQuery();
                    var reload = a_dbComm.ExecuteScalar();
                    // A null or DBNull timestamp means the row was not found after the write,
                    // which is treated as an error.
                    if (reload != null && reload != DBNull.Value)
                    {
                        entityWithTIMESTAMP.TimeStamp = reload;
                    }
                    else
                    {
                        throw new DataAccessException(Properties.Resources.BladBazyDanychNieMoznaOdc);
                    }
                }
            }
        }

        #region Save

        /// <summary>
        /// Save all kind of objects Entity Collection etc.
        /// </summary>
        /// <param name="a_Entity"></param>
        public void SaveBase(Entity a_Entity)
        {
            Save(a_Entity, true);
        }

        public void SaveBase(Collection a_col)
        {
            Save(a_col, true);
        }
        protected void Save(Entity a_Entity)
        {
            Save(a_Entity, true);
        }

        protected void Save(Entity a_Entity, bool a_bInitTrans)
        {
            try
            {
                if (a_bInitTrans)
                {
                    PrepareTransaction();
                }
                SaveEntity(a_Entity);
                if (a_bInitTrans)
                {
                    FinishTransaction(true);
                }
            }
            catch (Exception)
            {
                if (a_bInitTrans)
                {
                    FinishTransaction(false);
                }
                throw;
            }
        }

        protected void Save(Collection a_col)
        {
            Save(a_col, true);
        }
        protected void Save(Collection a_col, bool a_bInitTrans)
        {
            try
            {
                if (a_bInitTrans)
                {
                    PrepareTransaction();
                }
                if (a_col == null) throw new ArgumentNullException();
                // The full enumerator also yields deleted entities, which are needed to delete
                // their rows.
                IEnumerator enEnum = a_col.GetFullEnumerator();
                while (enEnum.MoveNext())
                {
                    Entity ent = (Entity)enEnum.Current;
                    SaveEntity(ent);
                }
                if (a_bInitTrans)
                {
                    FinishTransaction(true);
                }
            }
            catch
            {
                if (a_bInitTrans)
                {
                    FinishTransaction(false);
                }
                throw;
            }
            // Deleted entities are cleared only after a successful save; on failure they remain
            // for another attempt.
            a_col.ClearDeletedEntities();
        }

        /// <summary>
        /// Metoda SaveEntity jako jedyna używana wewnętrznie do zapisu do bazy Entity
        /// W klasie DataAccess od Vision nie może być wykorzystana publicznie - tylko 
        /// z klas dziedziczących!
        /// </summary>
        /// <param name="a_Entity"></param>
        protected void SaveEntity(Entity a_Entity)
        {
            if (a_Entity == null) throw new ArgumentNullException("a_Entity");
            if (a_Entity.State == DataRowState.Detached)
            {
                return;
            }
            ArrayList Aggregates = new ArrayList();
            a_Entity.CollectCollections(Aggregates);
            // A deleted entity first marks all its child collections and single aggregates
            // deleted, so they are split and removed along with it.
            if ((a_Entity.DtRow.RowState == DataRowState.Deleted))
            {
                foreach (object aggregate in Aggregates)
                {
                    if (aggregate != null)
                    {
                        if (aggregate is Collection)
                        {
                            ((Collection)aggregate).DeleteEntities();
                        }
                        else if (aggregate is Entity)
                        {
                            ((Entity)aggregate).Delete();
                        }
                    }
                }
            }

            // Aggregates that the saved entity refers to are written before it; those that refer
            // to it are written after, once its ID is known.
            ArrayList arlUpdateBefore = new ArrayList();
            ArrayList arlUpdateAfter = new ArrayList();

            SplitAggregatesForUpdate(Aggregates, arlUpdateBefore, arlUpdateAfter);

            UpdateAggregates(arlUpdateBefore);

            if (a_Entity.State != DataRowState.Unchanged)
            {
                ExecuteSave(a_Entity);
            }
            if (a_Entity is IEntityWithID)
            {
                IEntityWithID id = (IEntityWithID)a_Entity;

                if (id != null)
                {
                    foreach (Entity agg in arlUpdateAfter)
                    {
                        if (agg.State != DataRowState.Detached && !agg.ToDelete)
                        {
                            IEntityAggregated aggregated = agg as IEntityAggregated;
                            if (aggregated != null)
                            {
                                // Children saved after the parent receive the parent's ID here,
                                // which may only have been assigned by the insert above; detached
                                // or to-be-deleted children are skipped.
                                aggregated.ContainerID = id.ID;
                            }
                        }
                    }
                }
            }
            UpdateAggregates(arlUpdateAfter);
        }

        private void UpdateAggregates(ArrayList a_arlAggregates)
        {
            foreach (Entity aggre in a_arlAggregates)
            {
                DataAccess dac = aggre.GetDataAccess(m_oParams);
                if (dac != null)
                {
                    dac.AllowReload = AllowReload;
                    dac.Save(aggre, false);
                }
                else
                {
                    throw new System.ApplicationException(Properties.Resources.Nie_jest_zdefiniowany_DA_do_za);
                }
            }
        }

        /// <summary>
        /// Metoda określająca czy aktualizacja agregatu powiazanego relacja zdefiniowaną parametrem CollectionRelationPlace 
        /// a_relationPlace powinna być wykonana przed zapisem danecj przekazanej w parametrze a_entity.
        /// </summary>
        /// <param name="a_entity">Encja z baza do zapisu</param>
        /// <param name="a_relationPlace">relacja do zwrotnego obiektu danej encji</param>
        /// <returns>true jeżeli aktualizacja powiazanej encji powinna być wykonana przed zapisem danej encji</returns>
        private bool ExecuteBefore(Entity a_entity, CollectionRelationPlace a_relationPlace)
        {
            // Added rows: only a referenced object (HasReference) is saved first. Deleted rows
            // referenced by others go first; otherwise IsReferenced goes after. Every other case
            // is saved before.
            if (a_entity.DtRow.RowState == DataRowState.Added)
            {
                return (a_relationPlace == CollectionRelationPlace.HasReference);
            }
            else if (a_entity.DtRow.RowState == DataRowState.Deleted
                    && a_relationPlace == CollectionRelationPlace.IsReferenced)
            {
                return true;
            }
            else if (a_entity.DtRow.RowState != DataRowState.Deleted
                    && a_relationPlace == CollectionRelationPlace.IsReferenced)
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// Segreguje encje do zapisu na te, ktore muszą być zapisane przed jak i po zapisie aktualizowanej encji
        /// </summary>
        /// <param name="a_Aggregates">lista encji powiazanych z aktualizowaną encją</param>
        /// <param name="a_arlUpdateBefore">pusta lista - encje, które identyfikują aktualizowaną encję, aktualizowane najpierw potrzebna </param>
        /// <param name="a_arlUpdateAfter">pusta lista - encje, które identyfikuje aktualizowana encja, aktualizowane są po</param>
        private void SplitAggregatesForUpdate(ArrayList a_Aggregates, ArrayList a_arlUpdateBefore, ArrayList a_arlUpdateAfter)
        {
            if (a_Aggregates == null)
            {
                return;
            }
            foreach (object aggregate in a_Aggregates)
            {
                if (aggregate != null)
                {
                    if (aggregate is Entity)
                    {
                        if (ExecuteBefore((Entity)aggregate, CollectionRelationPlace.IsReferenced))
                            a_arlUpdateBefore.Add(aggregate);
                        else
                            a_arlUpdateAfter.Add(aggregate);
                    }
                    else if (aggregate is Collection)
                    {
                        Collection col = (Collection)aggregate;
                        CollectionRelationPlace crp = col.RelationPlace;
                        IEnumerator e = col.GetFullEnumerator();

                        while (e.MoveNext())
                        {
                            Entity ent = (Entity)e.Current;
                            if (ExecuteBefore(ent, crp))
                                a_arlUpdateBefore.Add(ent);
                            else
                                a_arlUpdateAfter.Add(ent);
                        }
                    }
                }
            }
        }

        protected virtual void ExecuteSave(Entity a_Entity)
        {
            using (IDbCommand dbComm = m_dbFactory.GetDBCommand())
            {
                HookUpOpenConnection(dbComm);
                if (a_Entity.DtRow.RowState == DataRowState.Deleted)
                {
                    ExecuteDelete(dbComm, a_Entity);
                    return;
                }
                IEntityAudited ea = a_Entity as IEntityAudited;
                // Jezeli wiersz ma byc uaktualniony
                if (a_Entity.State == DataRowState.Modified)
                {
                    // Tylko jezeli nastapily zmiany w danych
                    if (a_Entity.HasFieldsToUpdate)
                    {
                        if (ea != null && a_Entity.State != DataRowState.Unchanged)
                        {
                            // Audit columns are added to the row's table when missing so the
                            // stamps can be stored and later picked up by AddFieldToUpdate.
                            if (!a_Entity.DtRow.Table.Columns.Contains(GetTablePrefix() + "MODIFIED"))
                            {
                                a_Entity.DtRow.Table.Columns.Add(GetTablePrefix() + "MODIFIED", typeof(DateTime));
                            }

                            if (!a_Entity.DtRow.Table.Columns.Contains(GetTablePrefix() + "MODIFIER_ID"))
                            {
                                a_Entity.DtRow.Table.Columns.Add(GetTablePrefix() + "MODIFIER_ID", typeof(long));
                            }

                            ea.Modified = DateTime.Now;
                            // Convert.ToInt32 throws if the user ID exceeds int range or is not
                            // numeric.
                            ea.ModifierID = Convert.ToInt32(m_oParams.UserID);
                        }
                        if (a_Entity is IEntityAudit)
                        {
                            IEntityAudit iea = (IEntityAudit)a_Entity;
                            iea.Modified = DateTime.Now;
                            iea.ModifierID = m_oParams.UserID;
                        }
                        ExecuteUpdate(dbComm, a_Entity);
                    }
                }
                // Dodaj nowy wiersz
                else if (a_Entity.State == DataRowState.Added)
                {
                    if (ea != null)
                    {
                        if (!a_Entity.DtRow.Table.Columns.Contains(GetTablePrefix() + "CREATED"))
                        {
                            a_Entity.DtRow.Table.Columns.Add(GetTablePrefix() + "CREATED", typeof(DateTime));
                        }

                        if (!a_Entity.DtRow.Table.Columns.Contains(GetTablePrefix() + "CREATOR_ID"))
                        {
                            a_Entity.DtRow.Table.Columns.Add(GetTablePrefix() + "CREATOR_ID", typeof(long));
                        }

                        ea.Created = DateTime.Now;
                        ea.CreatorID = Convert.ToInt32(m_oParams.UserID);
                    }
                    if (a_Entity is IEntityAudit)
                    {
                        IEntityAudit eaNew = (IEntityAudit)a_Entity;
                        // IEntityAudit stamps both created and modified values on insert.
                        eaNew.Created = eaNew.Modified = DateTime.Now;
                        eaNew.CreatorID = eaNew.ModifierID = m_oParams.UserID;
                    }
                    ExecuteInsert(dbComm, a_Entity);
                }
            }
        }
        protected virtual void ExecuteInsert(IDbCommand a_dbComm, Entity a_entity)
        {
            if (a_dbComm == null || a_entity == null)
            {
                throw new ArgumentNullException();
            }
            InitInsertCommand(a_dbComm, a_entity);
            if (a_entity is IEntityWithID)
            {
                IEntityWithID entityWithID = a_entity as IEntityWithID;
                if (entityWithID != null)
                {
                    // With an ID already set, or no primary key column, a plain insert runs;
                    // otherwise the factory inserts and returns the generated key.
                    if (entityWithID.ID != null || GetTablePrimaryKey().Length == 0)
                    {
                        m_dbFactory.ExecuteInsert(a_dbComm);
                    }
                    else
                    {
                        entityWithID.ID = m_dbFactory.ExecuteInsert(a_dbComm, GetTableName(), GetTablePrimaryKey());
                        Type idType = entityWithID.GetIDType();
                        // The returned key can be of a different type than the entity expects;
                        // only int and long are converted, via their string form, other types stay
                        // as returned.
                        if (entityWithID.ID.GetType() != idType)
                        {
                            if (idType == typeof(int))
                            {
                                entityWithID.ID = int.Parse(entityWithID.ID.ToString());
                            }
                            else if (idType == typeof(long))
                            {
                                entityWithID.ID = long.Parse(entityWithID.ID.ToString());
                            }
                        }
                    }
                }
            }
            else
            {
                m_dbFactory.ExecuteInsert(a_dbComm);
            }
            OnAfterInsert(this, new EntityEventArgs(a_entity));
            // Reload runs after AcceptChanges would be too late: it must run on the same open
            // command while the row is still in its pending state.
            if (AllowReload)
            {
                Reload(a_dbComm, a_entity);
            }
            a_entity.DtRow.AcceptChanges();
        }
        protected virtual void ExecuteDelete(IDbCommand a_dbComm, Entity a_entity)
        {
            // W zwiazku z tym ze w metodzie wykonywany jest aktuzlziowanie agregatu polegajace na przykladazie rowstate na unchanged i usuwaniu elementow jezeli rowstate = deleted musi zostac ustawione pole DtRow.RejectChanges dzieki czemu rowstate obiektu beedzie rowstade zgodny z piewrwotnym rowstate. Po zakonczeniu operacji deleteAgregate ustawiany jest rowstate na deleted.
            a_entity.DtRow.RejectChanges();
            int iRecAffected = 0;
            try
            {
                // Sprawdz co ma zostac wywalone jako agregat
                ArrayList arrESl = DeleteAgregate(a_entity);

                if (arrESl == null)
                {
                    arrESl = new ArrayList();
                }

                // Ustaw lista sql formatter dla multicommand
                SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();

                // The aggregate's deletes run first and on their own, so that their rows do not
                // count as the entity's own row below.
                if (arrESl.Count > 0)
                {
                    if (sqlFormatter.FillMultiCommand(a_dbComm, arrESl))
                    {
                        a_dbComm.ExecuteNonQuery();
                    }
                    else
                    {
                        sqlFormatter.ExecuteMultiCommand(arrESl);
                    }
                    a_dbComm.CommandText = string.Empty;
                }

                // Zaktualizuj komende
                InitDeleteCommand(a_dbComm, a_entity);
                // The count must be above zero or the delete is treated as a concurrency failure.
                iRecAffected = a_dbComm.ExecuteNonQuery();
                OnAfterDelete(this, new EntityEventArgs(a_entity));
            }
            finally
            {
                // Zawsze usun entity - inaczej w przypadku pominiecie tablicy, zarowno 
                // master jak i detail zostaly by na master collection, co prowadzi do blednego stanu
                a_entity.Delete();
            }

            // Zero affected rows means the key or timestamp no longer matched, so it is reported
            // as a concurrency error after the row is already marked deleted.
            if (iRecAffected > 0)
            {
                a_entity.DtRow.AcceptChanges();

            }
            else
            {
                throw new System.Data.DBConcurrencyException(
                    Properties.Resources.RekordNieZostalUsuniety);
            }
        }
        protected virtual void ExecuteUpdate(IDbCommand a_dbComm, Entity a_entity)
        {
            InitUpdateCommand(a_dbComm, a_entity);

            // The flag is set only when InitInsertUpdate found a changed field; with none, no
            // statement is run and the row keeps its Modified state.
            if (!m_bFieldsUpdated)
            {
                // Jezli  nie ma pol do aktualizacji to nie aktualizuj
                return;
            }

            // Zero affected rows means the key or timestamp did not match, reported as a
            // modified-or-missing record.
            if (a_dbComm.ExecuteNonQuery() > 0)
            {
                OnAfterUpdate(this, new EntityEventArgs(a_entity));
                if (AllowReload)
                {
                    Reload(a_dbComm, a_entity);
                }
                a_entity.DtRow.AcceptChanges();
            }
            else
            {
                throw new DataAccessException(Properties.Resources.Rekord_zmodyfikowany_lub_nie_i);
            }
        }

        public event EntityEventHandler AfterInsert;
        protected virtual void OnAfterInsert(object a_oSender, EntityEventArgs a_args)
        {
            if (AfterInsert != null)
            {
                AfterInsert(a_oSender, a_args);
            }
        }
        public event EntityEventHandler AfterUpdate;
        protected virtual void OnAfterUpdate(object a_oSender, EntityEventArgs a_args)
        {
            if (AfterUpdate != null)
            {
                AfterUpdate(a_oSender, a_args);
            }
        }
        public event EntityEventHandler AfterDelete;
        protected virtual void OnAfterDelete(object a_oSender, EntityEventArgs a_args)
        {
            if (AfterDelete != null)
            {
                AfterDelete(a_oSender, a_args);
            }
        }

        #endregion

        #region Commands (Insert, Update, Delete, Select)

        public void SetCommandAppenderEvents(IEntityCommandAppender a_appendCommands)
        {
            AfterInsert += a_appendCommands.InsertCommandAppender;
            AfterUpdate += a_appendCommands.UpdateCommandAppender;
            AfterDelete += a_appendCommands.DeleteCommandAppender;

        }

        /// <summary>
        /// Metoda inicjalizuj¹ca komendê typu delete dla entity
        /// </summary>
        /// <param name="a_dbComm">Komenda</param>
        /// <param name="a_entity">Encja</param>
        public virtual void InitDeleteCommand(IDbCommand a_dbComm, Entity a_entity)
        {
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            sqlFormatter.AddTable(GetTableName());
            //add to delete where rules - now it is only primary key and timestamp fields
            RestrictToCurrentEntity(sqlFormatter, a_entity);
            sqlFormatter.FillDeleteCommand(a_dbComm);
        }

        public virtual void InitInsertCommand(IDbCommand a_dbComm, Entity a_entity)
        {
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            sqlFormatter.AddTable(GetTableName());
            if (a_entity is IEntityWithID)
            {
                IEntityWithID entityWithID = a_entity as IEntityWithID;
                if (entityWithID != null)
                {
                    if (entityWithID.ID == null)
                    {
                        entityWithID.ID = CreatePrimaryKey();
                    }

                    // W przypadku gdy identyfikator nie ma wartosci - pole nalezy pominac w kwerendzie!
                    if (entityWithID.ID != null)
                    {
                        sqlFormatter.AddField(GetTablePrimaryKey(), entityWithID.ID);
                    }
                }
            }
            InitInsertUpdate(sqlFormatter, a_entity);
            bool tmp = sqlFormatter.UsingParameters;
            sqlFormatter.UsingParameters = false;
            sqlFormatter.UsingParameters = tmp;
            sqlFormatter.FillInsertCommand(a_dbComm);
        }

        public virtual void InitUpdateCommand(IDbCommand a_dbComm, Entity a_entity)
        {
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();


            sqlFormatter.AddTable(GetTableName());
            // Dodaj wszystkie niezbędne pola do zaktualizowania
            // Wykorzystywane do informowania czy cokolwiek faktycznie zostalo 
            // wprowadzone to pol do zapisania
            InitInsertUpdate(sqlFormatter, a_entity);

            //Dodaj restriction dot. biezacej encji
            RestrictToCurrentEntity(sqlFormatter, a_entity);

            if (m_bFieldsUpdated)
            {
                // Dodaje komende do wykonania
                bool tmp = sqlFormatter.UsingParameters;
                sqlFormatter.UsingParameters = false;
                sqlFormatter.UsingParameters = tmp;
                sqlFormatter.FillUpdateCommand(a_dbComm);
            }
        }

        public virtual void DeleteEntity(object a_oEntityID)
        {
            try
            {
                ArrayList arlSQL = new ArrayList();
                DeleteAgregate(a_oEntityID, arlSQL, false);

                SqlFormatter sqlForm = m_dbFactory.GetFormatterInstance();
                sqlForm.AddTable(GetTableName());
                sqlForm.AddWhere(m_oVDBTable.PrimaryKey.Name, OP_TYPE.EQUAL, a_oEntityID);
                sqlForm.UsingParameters = false;
                arlSQL.Add(sqlForm.ReturnDeleteQuery());

                using (IDbCommand comm = m_dbFactory.GetDBCommand())
                {
                    // The transaction starts inside the using block, but the catch outside rolls
                    // back even if the failure happened before it began.
                    PrepareTransaction();
                    HookUpOpenConnection(comm);
                    sqlForm = m_dbFactory.GetFormatterInstance();
                    int rowAffected;

                    // When batching works, the count is for the whole batch, so child deletes
                    // alone can make it nonzero.
                    if (sqlForm.FillMultiCommand(comm, arlSQL))
                    {
                        rowAffected = comm.ExecuteNonQuery();
                    }
                    else
                    {
                        rowAffected = sqlForm.ExecuteMultiCommand(arlSQL);
                    }

                    if (rowAffected == 0)
                    {
                        throw new DBConcurrencyException(Properties.Resources.RekordNieZostalUsuniety);
                    }
                    FinishTransaction(true);
                }
            }
            catch (Exception)
            {
                FinishTransaction(false);
                throw;
            }
        }

        public void DeleteEntity(SchemaModel a_oModel)
        {
            if (a_oModel == null)
            {
                throw new ArgumentNullException("SchemaModel a_oModel", Properties.Resources.SchemaModelNieMozeBycPusta);
            }
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            a_oModel.FillSqlFormatter(sqlFormatter);
            DeleteEntity(sqlFormatter);
        }

        public void DeleteEntity(SqlFormatter a_oSqlFormatter)
        {
            if (a_oSqlFormatter == null)
            {
                throw new ArgumentNullException("SchemaModel a_oModel", Properties.Resources.SchemaModelNieMozeBycPusta);
            }
            try
            {
                PrepareTransaction();
                using (IDbCommand comm = m_dbFactory.GetDBCommand())
                {
                    HookUpOpenConnection(comm);
                    a_oSqlFormatter.FillDeleteCommand(comm);
                    // The affected count is ignored here, so deleting nothing is not an error.
                    comm.ExecuteNonQuery();
                    FinishTransaction(true);
                }
            }
            catch
            {
                FinishTransaction(false);
                throw;
            }

        }

        protected void Delete(SqlFormatter a_oSqlFormatter, bool a_bInitTrans)
        {
            try
            {
                if (a_bInitTrans)
                {
                    PrepareTransaction();
                }

                if (a_oSqlFormatter == null) throw new ArgumentNullException();

                using (IDbCommand comm = m_dbFactory.GetDBCommand())
                {
                    HookUpOpenConnection(comm);
                    a_oSqlFormatter.FillDeleteCommand(comm);
                    comm.ExecuteNonQuery();
                }

                if (a_bInitTrans)
                {
                    FinishTransaction(true);
                }
            }
            catch
            {
                if (a_bInitTrans)
                {
                    FinishTransaction(false);
                }
                throw;
            }

        }


        #region Deleting Agregate
        /// <summary>
        /// Pobiera komende do usuniecia wszystkich rekordow go a_entity związany
        /// używane w wypadku gdy a_entity nie ma pustej wartości dla identyfikatora
        /// Najczesciej używane gdy zatwierdzenie transakcji ma odbyc się już po ukończeniu tej akcji.
        /// </summary>
        /// <param name="a_enEntity">Encja</param>
        /// <returns>Tablica komend Delete </returns>
        protected ArrayList DeleteAgregate(Entity a_enEntity)
        {
            if (a_enEntity == null)
            {
                throw new ArgumentNullException();
            }
            if (a_enEntity is IEntityWithID)
            {
                object enID = ((IEntityWithID)a_enEntity).ID;
                ArrayList arSQL = new ArrayList();
                DeleteAgregate(enID, arSQL, false);
                return arSQL;
            }
            return null;
        }

        /// <summary>
        /// Generuje listę poleceń do usunięcia
        /// </summary>
        /// <param name="a_objID">Identyfikator</param>
        /// <param name="a_arlSQL">Lista poleceń do uzupełnienia</param>
        public virtual void DeleteAgregate(object a_objID, ArrayList a_arlSQL, bool a_bFromParent)
        {
        }

        [Obsolete("Stara funkcja została zastąpiona przez trzy parametrową. Zniknie po przegenerowaniu wszystkich DA")]
        public virtual void DeleteAgregate(object a_objParentID, ArrayList a_arlSQL)
        {
        }

        /// <summary>
        /// Metoda uzupełnia przekazaną liste poleceń tylko pojedynczym wyrażeniem
        /// </summary>
        /// <param name="a_objParentID">Identyfikator elementu nadrzędnego, może być typu SchemaModel, ArrayList</param>
        /// <param name="a_arlSQL">Lista komend do uzupełnienia</param>
        public void DeleteAgregateID(object a_objParentID, ArrayList a_arlSQL)
        {
            if (a_arlSQL == null)
            {
                throw new ArgumentNullException();
            }
            a_arlSQL.Add(DeleteAgregateSQL(a_objParentID, m_oVDBTable.PrimaryKey.Name));
        }

        protected string DeleteAgregateSQL(object a_objParentID, string a_strParentField)
        {
            if (a_objParentID == null)
            {
                throw new ArgumentNullException("a_objParentID", Properties.Resources.IdParentaNieMozeBycPusty);
            }

            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            sqlFormatter.AddTable(GetTableName());

            if (a_objParentID is SchemaModel)
            {
                // Databases without subselects get an inner join on the parent table, with the
                // model's conditions retargeted to the join alias.
                if (m_dbFactory is IDataBaseWithOutSubselect)
                {
                    //jeżeli baza nie obsługuje podzapytań to są dwa
                    //możliwe podejścia bądź zmienić je na co najmniej dwa zapytania,
                    //bądź skonwertować je na innerjoin i zrobić pojedyncze zapytanie
                    SchemaModel schemaModel = (SchemaModel)a_objParentID;
                    // The alias joins both table names with underscores and spaces removed, e.g.
                    // "A_B" and "C D" give "ABCD".
                    string tableName = string.Format("{0}{1}", GetTableName(), schemaModel.DBTable.TableName).Replace("_", string.Empty).Replace(" ", string.Empty);
                    sqlFormatter.AddJoin(new SqlFormatter.Join(schemaModel.DBTable.TableName, tableName, GetTableName(), a_strParentField, schemaModel.DBTable.PrimaryKey.Name, SqlFormatter.JoinType.InnerJoin));
                    if (schemaModel.Restricts != null)
                    {
                        foreach (SchemaModel.Condition con in schemaModel.Restricts)
                        {
                            if (con.m_bGenerate)
                            {
                                con.m_strTableAlias = tableName;
                                con.PrepareWhere(sqlFormatter);
                            }
                        }
                    }
                }
                else
                {
                    SqlFormatter schemaFormatter = m_dbFactory.GetFormatterInstance();
                    schemaFormatter.UsingParameters = false;
                    ((SchemaModel)a_objParentID).FillSqlFormatter(schemaFormatter);
                    // Values are inlined rather than passed as parameters because this text is
                    // returned as a string and run later in a batch.
                    sqlFormatter.AddWhere(a_strParentField + " IN (" + schemaFormatter.ReturnSelectQuery() + ")");
                }
            }
            else if (a_objParentID is ArrayList)
            {
                sqlFormatter.AddWhereIn(a_strParentField, (ArrayList)a_objParentID);
            }
            else
            {
                sqlFormatter.AddWhere(a_strParentField, OP_TYPE.EQUAL, a_objParentID);
            }
            // Parameters are turned off so the returned delete text carries its values inline.
            sqlFormatter.UsingParameters = false;
            return sqlFormatter.ReturnDeleteQuery();
        }


        #endregion

        /// <summary>
        /// Spowoduje wypełnienie przyjętego formatera na podstawie pól z tabeli
        /// <returns>Model schematu używany przez pozostałe operacje</returns>
        /// </summary>
        public virtual SchemaModel GetSchemaModelEmpty()
        {
            SchemaModel model = new SchemaModel(m_oVDBTable);
            return model;
        }
        public virtual SchemaModel GetSchemaModelDefault()
        {
            SchemaModel model = GetSchemaModelEmpty();
            model.AddField(m_oVDBTable.Fields);
            return model;
        }
        public virtual SchemaModel GetSchemaModelFull()
        {
            throw new ApplicationException(Properties.Resources.GetSchemaModelFullMusiBycPr);
        }
        #endregion

        #region SqlFormatter Operations
        protected void AddField(SqlFormatter a_sqlFormatter, string a_strAlias, string a_strFieldName, string a_strFieldAlias)
        {
            if (a_sqlFormatter == null)
            {
                throw new ArgumentNullException();
            }
            if (a_strFieldAlias == null)
            {
                // With no alias, the field alias becomes the field name, since the null alias adds
                // nothing.
                a_strFieldAlias = a_strAlias + a_strFieldName;
            }
            if (a_strAlias != null)
            {
                a_sqlFormatter.AddField(string.Format("{0}.{1} {2}", a_sqlFormatter.FormatField(a_strAlias), a_strFieldName, ReduceLongFieldName(a_strFieldAlias)));
            }
            else
            {
                a_sqlFormatter.AddField(a_strFieldName);
            }
        }
        protected void AddField(SqlFormatter a_sqlFormatter, string a_strAlias, string a_strFieldName)
        {
            AddField(a_sqlFormatter, a_strAlias, a_strFieldName, a_strAlias + a_strFieldName);
        }
        protected void AddField(SqlFormatter a_sqlFormatter, string a_strAlias, string a_strFieldName, bool a_bAddField)
        {
            if (a_bAddField)
            {
                AddField(a_sqlFormatter, a_strAlias, a_strFieldName);
            }
        }
        protected void AddField(SqlFormatter a_sqlFormatter, string a_strAlias, string a_strFieldName, string a_strFieldAlias, bool a_bAddField)
        {
            if (a_bAddField)
            {
                AddField(a_sqlFormatter, a_strAlias, a_strFieldName, a_strFieldAlias);
            }
        }

        protected void AddFieldToUpdate(SqlFormatter a_sqlFormatter, string a_strFieldName, Entity a_Entity)
        {
            if (a_Entity == null)
            {
                throw new ArgumentNullException();
            }

            // The column name is the entity's alias plus field name, shortened the same way as
            // when loading, so lookups match the loaded columns.
            string fieldName = SqlFormatter.ReduceFiledNameInteligent(a_Entity.FldAlias + a_strFieldName);


            if (a_Entity.DtRow.Table.Columns.Contains(fieldName))
            {
                // Added rows send only non-null columns; modified rows send only columns whose
                // current value differs from the original.
                if (a_Entity.State == DataRowState.Added && a_Entity.DtRow[fieldName] != DBNull.Value
                    || a_Entity.State == DataRowState.Modified && !a_Entity.DtRow[fieldName, DataRowVersion.Current].Equals(a_Entity.DtRow[fieldName, DataRowVersion.Original]))
                {
                    if (a_sqlFormatter == null)
                    {
                        throw new ArgumentNullException();
                    }
                    m_bFieldsUpdated = true;
                    a_sqlFormatter.AddField(a_strFieldName, a_Entity.DtRow[fieldName]);

                }
            }
            else  // Przy modyfikacji danych nie można odnaleźć kolumny
            {
                System.Diagnostics.Trace.WriteLine(Properties.Resources.Przy_modyfikacji_danych_nie_mo + fieldName);
            }
        }
        /// <summary>
        /// Metoda informuje o tym czy przekazane pole Entity zostało zmodyfikowane.
        /// Modyfikacja jest wykrywana wtedy gdy wartość oryginalna (DataVersion.Original)
        /// jest różna od aktualnej (DataVersion.Current). W tym wypadku a_OldValue zawiera
        /// A.a_OldValue.
        /// </summary>
        /// <param name="a_Entity">Entity, którego pole chcemy sprawdzić</param>
        /// <param name="a_Field">Pole w Entity</param>
        /// <param name="a_OldValue">Stara wartość Entity - jest zwracana</param>
        /// <returns>True wtedy gdy wartości są różne</returns>
        public bool IsFieldModified(Entity a_Entity, VDBField a_Field, out object a_OldValue)
        {
            if (a_Entity == null)
            {
                throw new System.ArgumentNullException("a_Entity");
            }
            if (a_Field == null)
            {
                throw new System.ArgumentNullException("a_Field");
            }

            a_OldValue = null;
            string columnName = SqlFormatter.ReduceFiledNameInteligent(a_Entity.FldAlias + a_Field.Name);
            if (a_Entity.DtRow.Table.Columns.Contains(columnName))
            {
                bool bModified = false;
                if (a_Entity.State == DataRowState.Modified)
                {
                    SqlFormatter sqlFormatter = DbFactory.GetFormatterInstance();

                    // An empty current value counts as modified only when the original was not
                    // DBNull.
                    if (Entity.IsEmptyValue(a_Entity.DtRow[columnName]))
                    {
                        if (!a_Entity.DtRow[columnName, DataRowVersion.Original].Equals(DBNull.Value))
                        {
                            bModified = true;
                        }
                    }
                    else if (!a_Entity.DtRow[columnName, DataRowVersion.Original].Equals(a_Entity.DtRow[columnName, DataRowVersion.Current]))
                    {
                        bModified = true;
                    }
                }
                if (bModified)
                {
                    a_OldValue = a_Entity.DtRow[columnName, DataRowVersion.Original];
                    return true;
                }
                return false;
            }
            else  // Przy modyfikacji danych nie można odnaleźć kolumny
            {
                System.Diagnostics.Trace.WriteLine(Properties.Resources.Przy_sprawdzaniu_modyfikacji_p + columnName);
            }
            return false;
        }

        #endregion

        public virtual string GetTablePrimaryKey()
        {
            return m_oVDBTable.PrimaryKey.Name;
        }

        public virtual string GetTableTimeStamp()
        {
            return GetTablePrefix() + "TIME_STAMP";
        }

        protected DataRow GetEntityRow(Entity a_entity)
        {
            if (a_entity == null)
            {
                throw new ArgumentNullException();
            }
            return a_entity.DtRow;
        }

        protected bool ContainsFieldName(Entity a_ent, string a_strFieldName)
        {
            if (a_ent == null)
            {
                throw new ArgumentNullException();
            }
            return a_ent.ContainsFieldName(a_strFieldName);
        }

        /// <summary>
        /// Funkcja serializuje tylko jeden element - przekazany przez a_entitySerialized
        /// </summary>
        /// <param name="a_entitySerialized">Serializowany element</param>
        /// <returns>XML ze schematem tabeli</returns>
        public string SerializeRowSchema(Entity a_entitySerialized)
        {
            StringWriter sw = new StringWriter();
            DataTable dt = GetEntityRow(a_entitySerialized).Table;
            // Renaming the table changes the entity's own table name, not a copy.
            dt.TableName = GetTableName();
            DataSet dataSet = dt.DataSet;
            if (dataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(dt);
            }
            dataSet.WriteXmlSchema(sw);
            return sw.ToString();
        }


        /// <summary>
        /// Formatuje jeden element-wiersz do postaci XML.
        /// </summary>
        /// <param name="a_entitySerialized">Element do serializacji</param>
        /// <returns></returns>
        public string SerializeRow(Entity a_entitySerialized)
        {
            StringWriter sw = new StringWriter();
            DataTable dt = GetEntityRow(a_entitySerialized).Table;
            dt.TableName = GetTableName();
            // A table outside any DataSet is wrapped in a new one so WriteXml can run; adding it
            // there ties the table to that DataSet.
            DataSet dataSet = dt.DataSet;
            if (dataSet == null)
            {
                dataSet = new DataSet();
                dataSet.Tables.Add(dt);
            }
            dataSet.WriteXml(sw);
            return sw.ToString();
        }

        /// <summary>
        /// Deserializuje element ze schematu oraz z danych
        /// </summary>
        /// <param name="a_strXML">XML z danymi</param>
        /// <param name="a_strXMLSchema">XML ze schematem</param>
        /// <returns>Kolekcja z wypełnionym elementem</returns>
        public Collection DeserializeRow(string a_strXML, string a_strXMLSchema, SchemaModel a_model)
        {
            StringReader sr = new StringReader(a_strXMLSchema);
            DataSet dataSet = new DataSet();
            dataSet.ReadXmlSchema(sr);
            sr.Close();

            sr = new StringReader(a_strXML);
            dataSet.ReadXml(sr);
            sr.Close();

            // With no table read from the XML, an empty collection is returned.
            if (dataSet.Tables.Count > 0)
            {
                Collection retValue = NewCollection(null, dataSet.Tables[0]);
                // Uzupelnij parametrami Entity, jako jedyny element w Collection
                if (a_model != null)
                {
                    foreach (Entity ent in retValue)
                    {
                        AssignValues(ent, a_model);
                    }
                }
                return retValue;
            }
            return NewCollection(null);
        }

        /// <summary>
        /// Calls ExecuteCommand with insert command from model.
        /// Also SchemaModel can have assigned original and modified values. Then it will be given to insert command.
        /// </summary>
        /// <param name="a_oSchemaModel"></param>
        /// <returns>Number of records affected with command</returns>
        public int Modify(SchemaModel a_oSchemaModel)
        {
            if (a_oSchemaModel == null) throw new ArgumentNullException("a_oSchemaModel");
            a_oSchemaModel.FillMode = FillFormatterMode.FieldValues;
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            a_oSchemaModel.FillSqlFormatter(sqlFormatter, true);
            // The fill mode is restored only when FillSqlFormatter succeeds; if it throws, the
            // model stays in FieldValues mode.
            a_oSchemaModel.FillMode = FillFormatterMode.Default;
            return ExecuteCommandUpdate(sqlFormatter);
        }

        /// <summary>
        /// Deletes records from assigned model. All model conditions must base on fields from one table!
        /// </summary>
        /// <param name="a_oSchemaModel"></param>
        /// <returns></returns>
        public int Delete(SchemaModel a_oSchemaModel)
        {
            if (a_oSchemaModel == null) throw new ArgumentNullException("a_oSchemaModel");
            SqlFormatter sqlFormatter = m_dbFactory.GetFormatterInstance();
            a_oSchemaModel.FillSqlFormatter(sqlFormatter, true);
            return ExecuteCommandDelete(sqlFormatter);
        }

        /// <summary>
        /// Due to set abstract / protected operation of schema model methods of VDBtable that can not be used 
        /// from schema model extended implementation, that dedicated table is intruduced
        /// </summary>
        [Serializable]
        public class DataAccessTable : VDBTable
        {
            public DataAccessTable(string a_strTableName, string a_strTablePrefix, int a_nFieldCount, int a_nRelationCount)
                : base(a_strTableName, a_strTablePrefix, a_nFieldCount, a_nRelationCount) { }

            public override void InitRelations(VDBSchema a_schema)
            {
                //in a descendent implementation it could contain a loop that iterates on model and marks fields/relations as isReferenced
                //to a field/table
            }
        }
    }
}
