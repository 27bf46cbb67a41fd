// Stand-in for Oracle's ODP.NET managed client (Oracle.ManagedDataAccess), which is not served for
// net48 here and has no server here: only the members Vision.DataAccess calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Oracle.ManagedDataAccess.Client
{
    /// <summary>
    /// The parameters of an OracleCommand, kept in a list. It holds OracleParameter objects only;
    /// names are looked up case-insensitively.
    /// </summary>
    public sealed class OracleParameterCollection : DbParameterCollection
    {
        private readonly List<OracleParameter> m_lstParameters = new List<OracleParameter>();

        internal OracleParameterCollection()
        {
        }

        public override int Count
        {
            get { return m_lstParameters.Count; }
        }

        public override object SyncRoot
        {
            get { return ((ICollection)m_lstParameters).SyncRoot; }
        }

        public override int Add(object a_oValue)
        {
            m_lstParameters.Add(ToParameter(a_oValue));
            return m_lstParameters.Count - 1;
        }

        public override void AddRange(Array a_arrValues)
        {
            if (a_arrValues == null)
                throw new ArgumentNullException("a_arrValues");
            foreach (object oValue in a_arrValues)
                Add(oValue);
        }

        public override void Clear()
        {
            m_lstParameters.Clear();
        }

        public override bool Contains(object a_oValue)
        {
            return IndexOf(a_oValue) >= 0;
        }

        public override bool Contains(string a_strParameterName)
        {
            return IndexOf(a_strParameterName) >= 0;
        }

        public override void CopyTo(Array a_arrTarget, int a_iIndex)
        {
            ((ICollection)m_lstParameters).CopyTo(a_arrTarget, a_iIndex);
        }

        public override IEnumerator GetEnumerator()
        {
            return m_lstParameters.GetEnumerator();
        }

        public override int IndexOf(object a_oValue)
        {
            OracleParameter oParameter = a_oValue as OracleParameter;
            return oParameter == null ? -1 : m_lstParameters.IndexOf(oParameter);
        }

        public override int IndexOf(string a_strParameterName)
        {
            for (int i = 0; i < m_lstParameters.Count; i++)
            {
                if (string.Equals(m_lstParameters[i].ParameterName, a_strParameterName,
                                  StringComparison.OrdinalIgnoreCase))
                    return i;
            }
            return -1;
        }

        public override void Insert(int a_iIndex, object a_oValue)
        {
            m_lstParameters.Insert(a_iIndex, ToParameter(a_oValue));
        }

        public override void Remove(object a_oValue)
        {
            m_lstParameters.Remove(ToParameter(a_oValue));
        }

        public override void RemoveAt(int a_iIndex)
        {
            m_lstParameters.RemoveAt(a_iIndex);
        }

        public override void RemoveAt(string a_strParameterName)
        {
            m_lstParameters.RemoveAt(IndexOfExisting(a_strParameterName));
        }

        protected override DbParameter GetParameter(int a_iIndex)
        {
            return m_lstParameters[a_iIndex];
        }

        protected override DbParameter GetParameter(string a_strParameterName)
        {
            return m_lstParameters[IndexOfExisting(a_strParameterName)];
        }

        protected override void SetParameter(int a_iIndex, DbParameter a_oValue)
        {
            m_lstParameters[a_iIndex] = ToParameter(a_oValue);
        }

        protected override void SetParameter(string a_strParameterName, DbParameter a_oValue)
        {
            m_lstParameters[IndexOfExisting(a_strParameterName)] = ToParameter(a_oValue);
        }

        private int IndexOfExisting(string a_strParameterName)
        {
            int iIndex = IndexOf(a_strParameterName);
            if (iIndex < 0)
                throw new IndexOutOfRangeException(
                    "No parameter named '" + a_strParameterName + "' in the collection.");
            return iIndex;
        }

        private static OracleParameter ToParameter(object a_oValue)
        {
            if (a_oValue == null)
                throw new ArgumentNullException("a_oValue");
            OracleParameter oParameter = a_oValue as OracleParameter;
            if (oParameter == null)
                throw new InvalidCastException(
                    "Only OracleParameter objects can be added, not " + a_oValue.GetType().FullName + ".");
            return oParameter;
        }
    }
}
