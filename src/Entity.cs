using System;
using System.Collections;
using System.Data;

namespace Vision.DataAccess
{
    /// <summary>
    /// Klasa bazowa wszystkich encji: jeden wiersz danych (<see cref="DataRow"/>) z aliasem pól.
    /// </summary>
    public abstract class Entity
    {
        /// <summary>Wiersz z danymi encji</summary>
        protected DataRow m_drData;
        /// <summary>Alias dodawany przed nazwą każdego pola</summary>
        protected string m_strFldAlias = string.Empty;

        #region Constructors
        protected Entity()
        {
        }

        protected Entity(bool a_bCreateCollections)
        {
            if (a_bCreateCollections)
                CreateCollections();
        }

        protected Entity(DataRow a_drData)
        {
            m_drData = a_drData;
        }

        protected Entity(bool a_bCreateCollections, DataRow a_drData)
        {
            m_drData = a_drData;
            if (a_bCreateCollections)
                CreateCollections();
        }

        protected Entity(DataRow a_drData, string a_strFldAlias)
        {
            m_drData = a_drData;
            m_strFldAlias = a_strFldAlias ?? string.Empty;
        }
        #endregion

        /// <summary>
        /// Tworzy nowy wiersz w kopii struktury tabeli wzorcowej i dodaje go do niej (stan Added).
        /// </summary>
        protected void InitDefaultRow(DataTable a_dtPattern)
        {
            DataTable dt = a_dtPattern.Clone();
            m_drData = dt.NewRow();
            dt.Rows.Add(m_drData);
        }

        /// <summary>Nazwa kolumny pola: alias + nazwa, skrócona tak jak przy ładowaniu.</summary>
        private string GetColumnName(string a_strColumn)
        {
            return SqlFormatter.ReduceFiledNameInteligent(m_strFldAlias + a_strColumn);
        }

        /// <summary>Zwraca identyfikator z kolumny; DBNull daje null.</summary>
        protected object GetID(string a_strColumn)
        {
            object oValue = m_drData[GetColumnName(a_strColumn)];
            return oValue == DBNull.Value ? null : oValue;
        }

        /// <summary>Ustawia wartość kolumny (null jako DBNull), tylko gdy się zmieniła.</summary>
        protected void SetObject(string a_strColumn, object a_oValue)
        {
            string strColumn = GetColumnName(a_strColumn);
            object oValue = a_oValue ?? DBNull.Value;
            if (!Object.Equals(m_drData[strColumn], oValue))
                m_drData[strColumn] = oValue;
        }

        /// <summary>Tworzy kolekcje podrzędne (wołane tylko z konstruktora).</summary>
        protected virtual void CreateCollections()
        {
        }

        /// <summary>Prefiks nazw pól encji.</summary>
        protected virtual string GetFieldPrefix()
        {
            return string.Empty;
        }

        /// <summary>Zwraca DataAccess zapisujący encję; null gdy go nie ma.</summary>
        public virtual DataAccess GetDataAccess(ClientParams a_oParams)
        {
            return null;
        }

        /// <summary>Dodaje do listy wszystkie kolekcje i agregaty podrzędne.</summary>
        public virtual void CollectCollections(ArrayList a_arlCollections)
        {
        }

        /// <summary>Ustawia wartości domyślne nowej encji (Collection.AddNew).</summary>
        public virtual void InitDefaultEntityValues()
        {
        }

        public DataRow DtRow
        {
            get { return m_drData; }
        }

        public DataRowState State
        {
            get { return m_drData.RowState; }
        }

        /// <summary>Encja oznaczona do usunięcia.</summary>
        public bool ToDelete
        {
            get { return m_drData.RowState == DataRowState.Deleted; }
        }

        /// <summary>
        /// Nowy wiersz albo wiersz, w którym któraś bieżąca wartość różni się od oryginalnej.
        /// </summary>
        public bool HasFieldsToUpdate
        {
            get
            {
                if (m_drData.RowState == DataRowState.Added)
                    return true;
                if (m_drData.RowState != DataRowState.Modified)
                    return false;
                foreach (DataColumn col in m_drData.Table.Columns)
                {
                    if (!m_drData[col, DataRowVersion.Current].Equals(m_drData[col, DataRowVersion.Original]))
                        return true;
                }
                return false;
            }
        }

        public string FldAlias
        {
            get { return m_strFldAlias; }
        }

        public bool ContainsFieldName(string a_strFieldName)
        {
            return m_drData.Table.Columns.Contains(GetColumnName(a_strFieldName));
        }

        /// <summary>Oznacza encję do usunięcia (zmiany trafiają do bazy przy zapisie).</summary>
        public void Delete()
        {
            if (m_drData.RowState != DataRowState.Deleted && m_drData.RowState != DataRowState.Detached)
                m_drData.Delete();
        }

        /// <summary>
        /// null, DBNull oraz wartości struktur oznaczające brak wartości
        /// (DateTime.MinValue, Guid.Empty).
        /// </summary>
        public static bool IsEmptyValue(object a_oValue)
        {
            return a_oValue == null || a_oValue == DBNull.Value
                || (a_oValue is DateTime && (DateTime)a_oValue == DateTime.MinValue)
                || (a_oValue is Guid && (Guid)a_oValue == Guid.Empty);
        }
    }
}
