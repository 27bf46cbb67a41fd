using System;
using System.Collections;
using System.Data;
using System.Reflection;
using Vision.DataAccess.EntityFeatures;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa podstawowa dla wszystkich kolekcji klasy Collection.
    /// </summary>
    public abstract class Collection : CollectionBase, ICloneable, IEnumerable
    {
        private CollectionRelationPlace m_eRelationPlace = CollectionRelationPlace.IsReferenced;

        /// <summary>Element nadrzędny</summary>
        protected Entity m_oParent;
        private object m_oParentID;

        /// <summary>Tabela danych kolekcji</summary>
        protected DataTable m_dtColTable;

        #region abstract
        /// <summary>Zwraca obiekt klasy Entity</summary>
        protected abstract Entity CreateObject(DataRow a_drData);
        /// <summary>Zawraca obiekt typu <see cref="DataAccess"/> zgodny ze schematem danej kolekcji</summary>
        public abstract DataAccess GetDataAccess(ClientParams a_oParams);
        /// <summary>Zwraca strukturę danych wzorcowych dla kolekcji</summary>
        protected abstract DataTable GetPatternTable();
        #endregion

        #region Properties
        /// <summary>Gets or sets location for relation.</summary>

        public CollectionRelationPlace RelationPlace
        {
            get { return m_eRelationPlace; }
            set { m_eRelationPlace = value; }
        }

        /// <summary>Komórka nadrzędna klasy Collection</summary>
        public Entity Parent { get { return m_oParent; } set { m_oParent = value; } }

        public object ParentID
        {
            get
            {
                // The parent's own ID wins over an ID set through the setter; the stored value
                // only counts when the parent has no ID.
                IEntityWithID entity = (object)Parent as IEntityWithID;
                if (entity != null && entity.ID != null)
                {
                    return entity.ID;
                }
                else if (m_oParentID != null)
                {
                    return m_oParentID;
                }
                else
                {
                    return null;
                }
            }
            set { m_oParentID = value; }
        }

        /// <summary>Gets or sets the first entity in a collection</summary>
        public Entity First
        {
            get
            {
                return List.Count == 0 ?
                    null : (Entity)List[0];
            }
            set
            {
                // This throws when the collection is empty; it replaces the first element but
                // never adds one.
                List[0] = value;
            }
        }

        /// <summary>Gets whether the collection contains no elements</summary>
        public bool IsEmpty
        {
            get
            {
                return List.Count == 0;
            }
        }

        /// <summary>Gets an indexed value from class Collection</summary>
        public Entity this[int a_index]
        {
            get
            {
                return (Entity)List[a_index];
            }
            set
            {
                List[a_index] = value;
            }
        }
        #endregion

        #region Constructors
        /// <summary>Tworzy obiekt <see cref="Collection"/></summary>
        /// <param name="a_parent">Obiekt nadrzędny</param>
        protected Collection(Entity a_parent)
        {
            Parent = a_parent;
        }

        /// <summary>Tworzy obiekt <see cref="Collection"/></summary>
        /// <param name="a_enParent">Obiekt nadrzędny</param>
        /// <param name="a_dtData">Tabela danych importowanych przez obiekt</param>
        protected Collection(Entity a_enParent, DataTable a_dtData)
        {
            Parent = a_enParent;
            m_dtColTable = a_dtData;

            //tworzenie encji
            if (m_dtColTable != null && m_dtColTable.Rows != null && m_dtColTable.Rows.Count > 0)
            {
                // Each row becomes an entity in table order, so list index i matches row i at
                // construction.
                for (int i = 0; i < m_dtColTable.Rows.Count; i++)
                    List.Add(CreateObject(m_dtColTable.Rows[i]));
            }
        }
        #endregion

        #region Methods
        /// <summary>Dodaje istniejącą komórkę do kolekcji</summary>
        /// <param name="a_entity">Komórka do dodania</param>
        public void Add(Entity a_entity)
        {
            // The duplicate check runs before the null check, so a null argument is first looked
            // up in the list and only then rejected; a repeated entity throws instead of being
            // added twice.
            if (List.Contains(a_entity))
                throw new ArgumentException(Resources.DodawaneEntityNieMozeNalez);

            // The backing table is created lazily from the pattern table's structure, so a
            // collection built without data still has rows to import into.
            if (m_dtColTable == null) m_dtColTable = GetPatternTable().Clone();

            if (a_entity == null)
                throw new ArgumentNullException("a_entity", Resources.Entity_dodawane_do_kolekcji_ni);

            // ImportRow copies the entity's row into this collection's table, keeping its values
            // and row state; the entity itself keeps pointing at its original row.
            m_dtColTable.ImportRow(a_entity.DtRow);
            List.Add(a_entity);
        }

        /// <summary> Dodaje kolekcję komórek </summary>
        /// <param name="a_oColl"> Obiekt kolekcji komórek </param>
        public void Add(Collection a_oColl)
        {
            if (a_oColl == null) return;

            // This goes through the filtering enumerator, so rows of the source marked Deleted or
            // Detached are not copied.
            foreach (Entity enItem in a_oColl)
                Add(enItem);
        }

        /// <summary>Usuwa wskazaną komórkę z kolekcji</summary>
        /// <param name="a_entity">Obiekt komórki do usunięcia</param>
        [Obsolete("Korzystaj z metody RemoveFromCollection")]
        public void Remove(Entity a_entity)
        {
            RemoveFromCollection(a_entity);
        }

        /// <summary>Usuwa wskazaną komórkę z kolekcji</summary>
        /// <param name="a_entity">Obiekt komórki do usunięcia</param>
        public void RemoveFromCollection(Entity a_entity)
        {
            // Only the list entry is dropped; the matching row stays in the backing table and its
            // state is not changed.
            List.Remove(a_entity);
        }

        /// <summary>Tworzy obiekt <see cref="Entity"/> i dodaje go do tabeli danych i do kolekcji</summary>
        /// <returns>Nowy obiekt <see cref="Entity"/>, zgodny z danym schematem.</returns>
        public virtual Entity AddNew()
        {
            // InitNewRow has already added the row to the backing table, so the new entity starts
            // in the Added state and is reported by CollectChangedEntities.
            Entity enNewEntity = CreateObject(InitNewRow());
            enNewEntity.InitDefaultEntityValues();
            List.Add(enNewEntity);
            return enNewEntity;
        }

        /// <summary>Sprawdza czy dany obiekt znajduje się w kolekcji</summary>
        public bool Contains(Entity a_entity)
        {
            return List.Contains(a_entity);
        }

        /// <summary>Zwraca indeks obiektu w kolekcji</summary>
        public int IndexOf(Entity a_entity)
        {
            return List.IndexOf(a_entity);
        }

        /// <summary>Wstawia obiekt na daną pozycję w kolekcji</summary>
        public void Insert(int a_nIndex, Entity a_entity)
        {
            List.Insert(a_nIndex, a_entity);
        }

        /// <summary>Ustawia Dowolny obiekt <see cref="DataTable"/> na aktualny schemat (wraz z nazwami kolumn)</summary>
        /// <param name="a_dtDataTable">Obiekt tabeli danych</param>
        /// <param name="a_strPrefix">Prefiks schematu danych</param>
        protected static void SetColumnDefinitions(DataTable a_dtDataTable, string a_strPrefix)
        {
        }

        /// <summary>Tworzy nową instancję obiektu <see cref="DataRow"/> zgodną z aktualnie zwracanym schematem danych</summary>
        /// <exception cref="Exception">Nie jest zainicjowana tablica wzorcowa danych</exception>
        /// <returns>Instancja obiektu typu <see cref="DataRow"/></returns>
        protected DataRow InitNewRow()
        {
            DataTable dtPatternTable = GetPatternTable();
            if (dtPatternTable == null)
                throw new Exception(Resources.Tablica_wzorcowa_nie_jest_zain);

            if (m_dtColTable == null)
                m_dtColTable = dtPatternTable.Clone();

            if (m_dtColTable != null)
            {
                DataRow drNew = m_dtColTable.NewRow();
                // Defaults are copied from the pattern table's columns rather than the clone's,
                // and columns whose default is DBNull are skipped.
                foreach (DataColumn col in dtPatternTable.Columns)
                    if (col.DefaultValue != System.DBNull.Value)
                        drNew[col.ColumnName] = col.DefaultValue;

                m_dtColTable.Rows.Add(drNew);
                return drNew;
            }
            return null;
        }

        /// <summary>Pobiera z bieżącej kolekcji elementy z obiektami typu <see cref="Entity"/> które zostały zmodyfikowane</summary>
        /// <returns>Nowa kolekcja zawierajaca utworzone i zmodyfikowane obiekty typu <see cref="Entity"/></returns>
        public Collection CollectChangedEntities()
        {
            // Clone then Clear gives an empty collection of the same concrete type with the same
            // parent, relation place and parent ID.
            Collection colRet = (Collection)Clone();
            colRet.Clear();

            // InnerList is iterated directly, so deleted rows are kept here as changes, unlike
            // with the foreach enumerator.
            foreach (Entity enTmp in InnerList)
                if (enTmp.DtRow.RowState != DataRowState.Unchanged) colRet.List.Add(enTmp);

            return colRet;
        }

        /// <summary>
        /// Usuwa z kolekcji elementy oznaczone jako usunięte (zmiana statusu <see cref="DataRow"/> z <see cref="DataRowState.Deleted"/> na <see cref="DataRowState.Detached"/>)
        /// </summary>
        public void ClearDeletedEntities()
        {
            if (m_dtColTable != null)
            {
                // AcceptChanges detaches rows in the Deleted state, which lets the loop below find
                // them as Detached; all other pending changes are committed to Unchanged as a side
                // effect.
                m_dtColTable.AcceptChanges();
                for (int i = 0; i < List.Count; i++)
                    if (((Entity)List[i]).DtRow.RowState == DataRowState.Detached)
                        List.RemoveAt(i--);
            }
        }

        /// <summary>Usuwa wszystkie znajdujące się w kolekcji instancję <see cref="Entity"/>. Po wywołaniu tej metody wszystkie komórki zostają oznaczone do usunięcia, jednak zmiany w bazie są propagowane dopiero po wywołaniu <see cref="DataAccess.Save()"/>.</summary>
        public void DeleteEntities()
        {
            // InnerList is used because the filtering enumerator would skip entities already
            // marked deleted.
            foreach (Object objEnt in InnerList)
            {
                ((Entity)objEnt).Delete();
            }
        }

        /// <summary>
        /// Powoduje połączenie dwóch obiektów typu <see cref="Collection"/> w nową kolekcję
        /// </summary>
        /// <param name="a_colFirst">Referencja do pierwszej kolekcji danych</param>
        /// <param name="a_colSecond">Referencja do drugiej kolekcji danych</param>
        /// <exception cref="ArgumentNullException">Któraś z kolekcji ma wartość <code>null</code></exception>
        /// <returns>Obiekt kolekcji zawierający połączenie obu kolekcji</returns>
        public static Collection operator +(Collection a_colFirst, Collection a_colSecond)
        {
            if (a_colFirst == null || a_colSecond == null)
                throw new ArgumentNullException();

            // The clone keeps every entity of the first operand, deleted ones included, while the
            // second operand is iterated through the filter, which skips deleted and detached
            // rows.
            Collection colRetValue = (Collection)a_colFirst.Clone();

            foreach (Entity enTmp in a_colSecond)
            {
                // Add would throw on a duplicate, so shared entities are checked here and appear
                // once.
                if (!colRetValue.Contains(enTmp))
                    colRetValue.Add(enTmp);
            }
            return colRetValue;
        }

        /// <summary>
        /// Powoduje przecięcie się dwóch obiektów typu <see cref="Collection"/> w nową kolekcję
        /// </summary>
        /// <param name="a_colFirst">Referencja do pierwszej kolekcji danych</param>
        /// <param name="a_colSecond">Referencja do drugiej kolekcji danych</param>
        /// <exception cref="ArgumentNullException">Któraś z kolekcji ma wartość <code>null</code></exception>
        /// <returns>Obiekt kolekcji zawierający część wspólną obu kolekcji</returns>
        public static Collection operator *(Collection a_colFirst, Collection a_colSecond)
        {
            if (a_colFirst == null || a_colSecond == null)
                throw new ArgumentNullException();

            Collection colRetValue = (Collection)a_colFirst.Clone();
            colRetValue.Clear();

            // Only live entities of the first operand are considered; Contains on the second
            // operand also matches its deleted entries.
            foreach (Entity enTmp in a_colFirst)
            {
                if (a_colSecond.Contains(enTmp))
                    colRetValue.Add(enTmp);
            }
            return colRetValue;
        }

        /// <summary>
        /// Powoduje znalezienie różnicy pomiędzy dwoma obiektami typu <see cref="Collection"/>
        /// </summary>
        /// <param name="a_colFirst">Referencja do pierwszej kolekcji danych</param>
        /// <param name="a_colSecond">Referencja do drugiej kolekcji danych</param>
        /// <exception cref="ArgumentNullException">Któraś z kolekcji ma wartość <code>null</code></exception>
        /// <returns>Obiekt kolekcji zawierający różnicę kolekcji</returns>
        public static Collection operator -(Collection a_colFirst, Collection a_colSecond)
        {
            if (a_colFirst == null || a_colSecond == null)
                throw new ArgumentNullException();

            Collection colRetValue = (Collection)a_colFirst.Clone();
            colRetValue.Clear();
            // Example: first {A, B, C} minus second {B} gives {A, C}, in the first operand's
            // order.
            foreach (Entity enTmp in a_colFirst)
            {
                if (!a_colSecond.Contains(enTmp))
                    colRetValue.Add(enTmp);
            }
            return colRetValue;
        }

        #region ICloneable Members

        /// <summary>Wykonuje metodę wirtualną <see cref="Clone"/></summary>
        /// <returns>Powoduje powstanie nowej kopii obiektu <see cref="Collection"/></returns>
        object ICloneable.Clone()
        {
            return Clone();
        }

        /// <summary>Tworzy kopię zaimplementowanego obiektu</summary>
        /// <returns>Referencja do nowego obiektu zawierającego te samme dane</returns>
        public virtual object Clone()
        {
            Collection colRet = null;

            // With a parent, the concrete type needs a constructor that takes one Entity; without
            // one, it needs a parameterless constructor, which may be non-public.
            if (Parent != null)
                colRet = (Collection)Activator.CreateInstance(GetType(),
                    BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.CreateInstance,
                    null,
                    new Object[] { Parent },
                    null);
            else
                colRet = (Collection)Activator.CreateInstance(GetType(), true);

            // The list is copied shallowly, so both collections hold the same Entity instances;
            // the backing table is not copied and the clone starts with none.
            colRet.InnerList.AddRange(InnerList.Clone() as ICollection);
            colRet.RelationPlace = RelationPlace;
            // The stored ID is copied rather than ParentID, so a clone still takes the parent's
            // own ID first when the parent has one.
            colRet.m_oParentID = m_oParentID;

            return colRet;
        }
        #endregion

        #endregion

        #region GetEnumerator

        #region class ExistingEnumerator
        /// <summary>
        /// Wraps the list enumerator and passes over entities whose state is Deleted or Detached,
        /// so foreach shows only live rows.
        /// </summary>
        internal class ExistingEnumerator : IEnumerator
        {
            private IEnumerator m_innerEnumerator;
            public ExistingEnumerator(IEnumerator a_arrayEnumerator)
            {
                m_innerEnumerator = a_arrayEnumerator;
            }
            #region Implementation of IEnumerator
            public void Reset()
            {
                m_innerEnumerator.Reset();
            }

            public object Current
            {
                get { return m_innerEnumerator.Current; }
            }

            public bool MoveNext()
            {
                bool ret = false;
                // Stops at the first live entity or at the end; returning false leaves Current
                // undefined, as with any IEnumerator.
                while (ret = m_innerEnumerator.MoveNext())
                {
                    Entity entity = (Entity)m_innerEnumerator.Current;
                    if (entity.State != DataRowState.Deleted && entity.State != DataRowState.Detached)
                        break;
                }
                return ret;
            }
            #endregion
        }
        #endregion

        /// <summary>Umożliwia obsługę dowolnej kolekcji w pętli foreach</summary>
        /// <returns>Obiekt typu <see cref="System.Collections.IEnumerator"/></returns>
        public new IEnumerator GetEnumerator()
        {
            // Hides CollectionBase.GetEnumerator, so foreach over a Collection variable skips
            // deleted rows, but a call through the IEnumerable or CollectionBase type does not.
            return new ExistingEnumerator(InnerList.GetEnumerator());
        }

        /// <summary>Umożliwia iterowanie po wszystkich rekordach bez względu na ich status.</summary>
        public IEnumerator GetFullEnumerator()
        {
            // Returns every element, deleted and detached included.
            return InnerList.GetEnumerator();
        }
        #endregion
    }
}
