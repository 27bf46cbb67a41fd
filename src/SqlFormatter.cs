/*
 * Builds SQL text and ADO.NET commands for SELECT, INSERT, UPDATE, DELETE and MERGE from state
 * that callers build up through AddTable, AddField, AddWhere, AddJoin, AddOrderBy and
 * AddParameter. Each Return...Query method reads that shared state: tables, fields, the WHERE
 * tree, joins, ordering and the parameter list. In parameter mode it emits placeholders whose
 * values InsertParameters later attaches through the factory; otherwise ChangeParameters
 * substitutes literal values made by FormatValue. Value formatting, delimiting, paging and native
 * MERGE are left to subclasses through abstract and virtual members. Static helpers shorten long
 * field names, choose placeholders per data source and turn a parametrised command back into
 * readable text.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using System.Collections;
using System.Diagnostics;
using System.Linq;
using Vision.DataAccess.Properties;

namespace Vision.DataAccess
{
  public abstract class SqlFormatter
  {
    /// <summary>
    /// Upper bound on names made by AddNewParameter. ParameterCoreName is cut to this length minus
    /// 2, so the numeric suffix 0 to 99 still fits.
    /// </summary>
    private static readonly int Sm_MaxGeneratedParameterLength = 18;

    #region Klasa Join

    /// <summary>
    /// Describes one JOIN clause for AppendJoinClauses. The joined source is a table name or a
    /// SqlFormatter subquery, and the ON part is either master field = slave field or a whole
    /// SqlRelType condition. Without TableAlias the table is joined bare and any subquery is
    /// ignored; with an alias the slave field is qualified by it.
    /// </summary>
    public class Join
    {
      /// <summary>
      /// Starts empty rather than null, so the subquery constructors leave it as an empty string.
      /// </summary>
      internal string m_strTable = string.Empty;
      internal string m_strTableAlias;
      internal string m_strMasterField;
      internal string m_strSlaveField;
      internal JoinType m_eJoinType;
      /// <summary>
      /// Used only on the aliased path, where AppendJoinClauses renders this formatter's SELECT in
      /// parentheses in place of the table name.
      /// </summary>
      internal SqlFormatter m_SubQuery;
      /// <summary>
      /// When non-null, replaces the master = slave comparison with this condition rendered in
      /// parentheses.
      /// </summary>
      internal SqlRelType m_SqlRelType;
      internal string m_strMasterFieldTable; // nazwa tabeli dla pola master, jeżeli nie ustawiona, wtedy używana jest domyślna tabela master

      /// <summary>
      /// Aliased table join, rendered as 'JOIN table alias ON master = alias.slave'.
      /// </summary>
      public Join(string a_strTable, string a_strTableAlias, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType)
      {
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
        m_strTable = a_strTable;
        m_strTableAlias = a_strTableAlias;
      }

      public Join(string a_strTable, string a_strTableAlias, string a_strMasterFieldTable, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType)
      {
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
        m_strTable = a_strTable;
        m_strTableAlias = a_strTableAlias;
        m_strMasterFieldTable = a_strMasterFieldTable;
      }

      /// <summary>
      /// Joins a derived table. The alias is required here, because AppendJoinClauses looks at
      /// SubQuery only when an alias is present.
      /// </summary>
      public Join(SqlFormatter a_SubQuery, string a_strTableAlias, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType)
      {
        m_SubQuery = a_SubQuery;
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
        m_strTableAlias = a_strTableAlias;
      }

      public Join(SqlFormatter a_SubQuery, string a_strTableAlias, string a_strMasterFieldTable, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType)
      {
        m_SubQuery = a_SubQuery;
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
        m_strTableAlias = a_strTableAlias;
        m_strMasterFieldTable = a_strMasterFieldTable;
      }




      /// <summary>
      /// Unaliased join, rendered as 'JOIN table ON master = slave' with both fields taken
      /// verbatim, so each needs its own table qualifier. Example: ("ADDRESS", "S.RESIDENCE",
      /// "ADDRESS.ID", LeftJoin) gives 'LEFT JOIN ADDRESS ON S.RESIDENCE = ADDRESS.ID '.
      /// </summary>
      public Join(string a_strTable, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType)
      {
        m_strTable = a_strTable;
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
      }

      public Join(string a_strTable, string a_strMasterFieldTable, string a_strMasterField, string a_strSlaveField, JoinType a_eJoinType, bool a_bNull)
      {
        m_strTable = a_strTable;
        m_strMasterField = a_strMasterField;
        m_strSlaveField = a_strSlaveField;
        m_eJoinType = a_eJoinType;
        m_strMasterFieldTable = a_strMasterFieldTable;
      }

      /// <summary>
      /// Join whose ON clause is the given condition tree. The master and slave fields stay null
      /// and are not read.
      /// </summary>
      public Join(string a_strTable, string a_strTableAlias, SqlRelType a_SqlRelType, JoinType a_eJoinType)
      {
        m_strTable = a_strTable;
        m_eJoinType = a_eJoinType;
        m_strTableAlias = a_strTableAlias;
        m_SqlRelType = a_SqlRelType;
      }
      public Join(string a_strTable, SqlRelType a_SqlRelType, JoinType a_eJoinType)
      {
        m_strTable = a_strTable;
        m_eJoinType = a_eJoinType;
        m_SqlRelType = a_SqlRelType;
      }
      public string Table
      {
        get
        {
          return m_strTable;
        }
        set
        {
          m_strTable = value;
        }
      }
      public string TableAlias
      {
        get
        {
          return m_strTableAlias;
        }
        set
        {
          m_strTableAlias = value;
        }
      }
      public string MasterField
      {
        get
        {
          return m_strMasterField;
        }
        set
        {
          m_strMasterField = value;
        }
      }
      public string SlaveField
      {
        get
        {
          return m_strSlaveField;
        }
        set
        {
          m_strSlaveField = value;
        }
      }
      public JoinType JoinType
      {
        get
        {
          return m_eJoinType;
        }
        set
        {
          m_eJoinType = value;
        }
      }
      public SqlFormatter SubQuery
      {
        get
        {
          return m_SubQuery;
        }
        set
        {
          m_SubQuery = value;
        }
      }
      public SqlRelType SqlRelType
      {
        get
        {
          return m_SqlRelType;
        }
        set
        {
          m_SqlRelType = value;
        }
      }

      public string MasterFieldTable
      {
        get
        {
          return m_strMasterFieldTable;
        }
        set
        {
          m_strMasterFieldTable = value;
        }
      }


    }
    #endregion
    /// <summary>
    /// Marks a field value as a routine call rather than data. In parameter mode ReturnUpdateQuery
    /// passes it to FormatValue and writes the result inline instead of binding it as a parameter.
    /// </summary>
    public class DBProc
    {
      private string m_strProcName;
      public DBProc(string a_strProcName)
      {
        m_strProcName = a_strProcName;
      }
      public string ProcName
      {
        get
        {
          return m_strProcName;
        }
        set
        {
          m_strProcName = value;
        }
      }
    }

    /// <summary>
    /// JoinTypeToString maps these to SQL keywords; any other value gives an empty string.
    /// </summary>
    public enum JoinType
    {
      LeftJoin = 0,
      RightJoin = 1,
      InnerJoin = 2
    }

    /// <summary>
    /// Supplies empty commands, typed or untyped parameters, and the fresh formatter instances used
    /// by the merge fallback builders.
    /// </summary>
    protected DBClassFactory m_ParentDBFactory;

    #region Zmienne prywatne
    /// <summary>
    /// Ustala czy zapytanie ma byc sformatowane w sposob jednoznaczny dla parsera, 
    /// niekoniecznie ladny
    /// </summary>
    protected bool m_bUsingEasyFormat;
    /// <summary>
    /// Set by every AddWhere overload once a condition is added; nothing in this class resets it.
    /// </summary>
    protected bool m_bHasWhere;
    /// <summary>
    /// True means placeholders bound later by InsertParameters. False means literal values inlined
    /// through FormatValue and ChangeParameters.
    /// </summary>
    private bool m_bUsingParameters;
    private bool m_usingParameters2;

    /// <summary>
    /// Join objects, rendered by AppendJoinClauses in the order they were added.
    /// </summary>
    protected ArrayList m_arlJoins = new ArrayList();
    /// <summary>
    /// Root of the WHERE condition tree. Each AddWhere wraps the current root and the new condition
    /// in a new node, and GetRelation renders the result.
    /// </summary>
    protected SqlRelType m_SqlRelType = new SqlRelType(SQL_RELTYPE.AND);
    protected StringBuilder m_sbOrderBy = new StringBuilder();
    protected StringBuilder m_sbGroupBy = new StringBuilder();
    /// <summary>
    /// Maps each field name, after optional reduction, to its value; the value is null for plain
    /// SELECT columns. Hashtable enumeration order is unspecified, which is why m_arlColumsOrder
    /// exists.
    /// </summary>
    protected Hashtable m_htFields = new Hashtable();
    protected Dictionary<string, DbType> m_dbTypes = new Dictionary<string, DbType>(); // typy dla parametrow (opcjonalne)
    protected ArrayList m_arlColumsOrder = new ArrayList(); //<! ArrayList dla kolumn które dodano do selecta - jest uzyteczne przy duzej ilosci kolumn
    /// <summary>
    /// Maps parameter names, separator included, to values. ChangeParameters replaces names as
    /// plain substrings in the order this list enumerates under ReverseComparer. That order decides
    /// the result when one name is a prefix of another, such as P1 and P10.
    /// </summary>
    protected SortedList m_htParameters = new SortedList(new ReverseComparer());
    /// <summary>
    /// The key is the name the query uses, either the table name or its alias. The value is null
    /// for a bare table, the real table name for an alias, or a SqlFormatter for a derived table;
    /// GetTableList renders all three forms.
    /// </summary>
    protected Hashtable m_htTables = new Hashtable();
    /// <summary>
    /// Holds keys of m_htTables (table names or aliases) that GetTableList renders with
    /// WITH(NOLOCK).
    /// </summary>
    protected Hashtable m_htNoLocks = new Hashtable();
    /// <summary>
    /// Prefix that GetParameter puts before every parameter name. It is empty here, so names stay
    /// bare unless a subclass assigns a marker.
    /// </summary>
    protected string m_strParamSeparator = string.Empty;

    /// <summary>
    /// Wewnętrzny ostatni utworzony parametr (przez AddNewParameter)
    /// </summary>
    public string LastParameterName;

    /// <summary>
    /// Length threshold for name reduction. ReduceLongFieldName keeps names up to this length,
    /// while ReduceFiledNameInteligent keeps only names shorter than it.
    /// </summary>
    public const int MAXIMUM_FIELD_NAME = 30;

    /// <summary>
    /// Bazowa nazwa kodu dla parametru używana przez metode AddNewParameter (nazwa tabeli z jaką ten kod jest związany)
    /// </summary>
    private string m_strGeneratedParameterCoreName;

    /// <summary>
    /// Characters that make NeedsDelimiters ask for delimiting: space, minus, plus, slash and tab.
    /// </summary>
    static protected readonly char[] Sm_specialChars = new char[] { ' ', '-', '+', '/', '\t' };


    public string StringConcat = "+";

    /// <summary>
    /// Cleared only while ReturnSelectQuery(SELECT_TYPE.COUNT) builds its inner query.
    /// </summary>
    protected bool m_bIncludeOrderBy = true;

    /// <summary>
    /// Selects the rule used by IsEmptyValue: Entity.IsEmptyValue when true, otherwise only null or
    /// DBNull.
    /// </summary>
    public bool TreatSpecificStructValuesAsDbNull = true;
    #endregion

    /// <summary>
    /// Konstruktor
    /// </summary>
    /// <param name="a_DBClassFactory">instancja fabryki DBClasses</param>
    protected SqlFormatter(DBClassFactory a_DBClassFactory)
    {
      // A null factory is rejected at once, because every Return...Command method and each merge
      // fallback builder calls it.
      if (a_DBClassFactory == null)
        throw new ArgumentException(Resources.ParametrNieMozeBycNullEm, "a_DBClassFactory");
      m_ParentDBFactory = a_DBClassFactory;
      UsingParameters2 = false;
    }

    public enum eColumnsOrder
    {
      /// <summary>
      /// Kolumny w domyślnej kolejności
      /// </summary>
      DEFAULT = 0,
      /// <summary>
      /// Kolumny będą wstawione w kolejności zdefiniowania do zapytania select
      /// </summary>
      SCHEMAORDER = 1
    }
    /// <summary>
    /// Static, so one setting applies to every formatter in the process. AddField records a field
    /// in m_arlColumsOrder only if SCHEMAORDER is active at that call, so choose the mode before
    /// adding fields. SCHEMAORDER then keeps columns in the order they were added instead of
    /// hashtable order.
    /// </summary>
    public static eColumnsOrder ColumnsOrder = eColumnsOrder.DEFAULT;


    #region Abstract methods
    public abstract string GetCurrentTime();

    public abstract string GetLastId();

    /// <summary>
    /// Renders a value as SQL literal text. It is used for inline values, for DBProc and VDBField
    /// values, and by ChangeParameters.
    /// </summary>
    public abstract string FormatValue(object a_oValue);

    public abstract string GetLastIDSQL(string a_strTable, string a_strIDField);
    #endregion

    #region Properties
    /// <summary>
    /// ArrayList dla definicji klauzul typu JOIN
    /// </summary>
    public ArrayList Joins
    {
      // Assigning a list replaces the internal one, so later AddJoin calls add to the caller's
      // list.
      set
      {
        m_arlJoins = value;
      }
      get
      {
        return m_arlJoins;
      }
    }

    /// <summary>
    /// Sprawdza czy dodano klauzulę WHERE
    /// </summary>
    public bool HasWhere
    {
      get
      {
        return m_bHasWhere;
      }
    }

    /// <summary>
    /// True only when at least one field has been added.
    /// </summary>
    public virtual bool HasAnyField
    {
      get { return (m_htFields != null && m_htFields.Count > 0); }
    }

    public bool UsingParameters
    {
      get
      {
        return m_bUsingParameters;
      }
      set
      {
        m_bUsingParameters = value;
      }
    }

    /// <summary>
    /// Flaga do nowej parametryzacji kwerend
    /// </summary>
    public bool UsingParameters2
    {
      get
      {
        return m_usingParameters2;
      }
      set
      {
        m_usingParameters2 = value;
      }
    }

    /// <summary>
    /// Ustala czy zapytanie ma byc sformatowane w sposob jednoznaczny dla parsera, 
    /// niekoniecznie ladny
    /// </summary>
    public bool UsingEasyFormat
    {
      get { return m_bUsingEasyFormat; }
      set { m_bUsingEasyFormat = value; }
    }

    #endregion
    #region metody AddField
    /// <summary>
    /// Dodaje do listy pól pole
    /// </summary>
    /// <param name="a_strField">definicja pola</param>
    public void AddField(string a_strField)
    {
      AddField(a_strField, null);
    }

    /// <summary>
    /// Dodaje do listy pól pole wraz z przypisaną do definicji wartością
    /// </summary>
    /// <param name="a_strField">definicja pola</param>
    /// <param name="a_FieldValue">definicja pola</param>
    public void AddField(string a_strField, object a_FieldValue)
    {
      AddField(a_strField, a_FieldValue, true);
    }

    /// <summary>
    /// Dodaje do listy pól pole wraz z przypisaną do definicji wartością i danymi typowymi
    /// </summary>
    /// <param name="a_strField">definicja pola</param>
    /// <param name="a_FieldValue">definicja pola</param>
    /// <param name="a_dbType">typ param</param>
    public void AddField(string a_strField, object a_FieldValue, DbType a_dbType)
    {
      AddField(a_strField, a_FieldValue, true, a_dbType);
    }

    public void AddField(string a_fieldName, object a_FieldValue, bool a_reduceName)
    {
      AddField(a_fieldName, a_FieldValue, a_reduceName, null);
    }

    /// <summary>
    /// When a_reduceName is set, names of 30 or more characters are shortened first, so the stored
    /// key, and the column or parameter name built from it, may differ from the caller's text. A
    /// duplicate key after reduction throws SqlFormatterException. The optional DbType is stored
    /// under GetParameter(field), the key ReturnInsertQuery and ReturnUpdateQuery register and
    /// InsertParameters looks up; a type already stored for that key is kept.
    /// </summary>
    public void AddField(string a_fieldName, object a_FieldValue, bool a_reduceName, DbType? a_dbType)
    {
      string strField = a_reduceName ? ReduceFiledNameInteligent(a_fieldName) : a_fieldName;
      if (!m_htFields.ContainsKey(strField))
      {
        m_htFields.Add(strField, a_FieldValue);
        if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
          m_arlColumsOrder.Add(strField);
        if (a_dbType != null && !m_dbTypes.ContainsKey(GetParameter(strField)))
          m_dbTypes[GetParameter(strField)] = a_dbType.Value;
      }
      else
      {
        throw new SqlFormatterException(string.Format("Fields in SqlFormatter must me unique! [{0}] (reduced {1})", a_fieldName, strField));
      }
    }

    /// <summary>
    /// Same rules as the string overload, with reduction always on, but no DbType is recorded.
    /// </summary>
    public void AddField(VDBField a_vField, object a_FieldValue)
    {
      Exceptions.ThrowIfNull(a_vField);
      string strField = ReduceFiledNameInteligent(a_vField.Name);

      if (!m_htFields.ContainsKey(strField))
      {
        m_htFields.Add(strField, a_FieldValue);
        if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
          m_arlColumsOrder.Add(strField);
      }
      else
      {
        throw new SqlFormatterException(
          string.Format("Fields in SqlFormatter must be unique! [{0}] (reduced {1})", a_vField.Name, strField));
      }
    }

    /// <summary>
    /// a_FieldValue must be an array holding one value per field, matched by position. A length
    /// mismatch throws before any field is added, and a non-array value fails the cast.
    /// </summary>
    public void AddField(VDBField[] a_vFields, object a_FieldValue)
    {
      Array arWhichor = (Array)a_FieldValue;
      if (arWhichor.Length != a_vFields.Length)
        throw new ArgumentOutOfRangeException(
          string.Format(Vision.DataAccess.Properties.Resources.DodanoDefinicjePolaDoZapyt, new object[] { a_vFields.Length, arWhichor.Length }));

      for (int i = 0; i < a_vFields.Length; i++)
        AddField(a_vFields[i], arWhichor.GetValue(i));
    }
    #endregion

    #region Metody AddParameter

    /// <summary>
    /// Dodaje parametr zapytania
    /// </summary>
    /// <param name="a_strParameter"></param>
    /// <param name="a_ParameterValue"></param>
    public void AddParameter(string a_strParameter, object a_ParameterValue)
    {
      // The key is the name after GetParameter, so names that differ only by spaces versus
      // underscores collide. LastParameterName keeps the caller's name without the separator.
      string strParam = GetParameter(a_strParameter);
      if (!m_htParameters.ContainsKey(strParam))
      {
        m_htParameters.Add(strParam, a_ParameterValue);
        LastParameterName = a_strParameter;
      }
      else
        throw new SqlFormatterException(string.Format("Parameters in SqlFormatter must be unique! [{0}]", a_strParameter));
    }

    /// <summary>
    /// Bazowa nazwa dla parametrów tworzonych przez AddNewParameter
    /// </summary>
    public string ParameterCoreName
    {
      get
      {
        if (m_strGeneratedParameterCoreName == null)
        {
          // Built once, on first read, from the table list. Each entry is prefixed by
          // FormatField("P_") and a dot, then the text goes through su.str.FilterLettersDigits
          // with '_'. The value stays cached until assigned, so tables added later do not change
          // it.
          m_strGeneratedParameterCoreName = su.str.FilterLettersDigits(GetTableList("P_"), '_');
          // limit nazwy do maksymalnej długości (18 znaków)
          if (m_strGeneratedParameterCoreName.Length > Sm_MaxGeneratedParameterLength - 2 /*2 znaki są dodawane przez funkcję maksymalnie 2 znaki*/ )
          {
            // najpierw sztuczka - usunię podkreślniki - żeby nazwa pzostała jednoznaczna
            StringBuilder sbTranslit = new StringBuilder(m_strGeneratedParameterCoreName);
            sbTranslit.Replace("_", string.Empty);
            if (sbTranslit.Length > Sm_MaxGeneratedParameterLength - 2 /*2 znaki są dodawane przez funkcję maksymalnie 2 znaki*/ )
            {
              // Removes every other character, starting at the second-to-last, which roughly
              // halves the name. Example: the 20 characters ABCDEFGHIJKLMNOPQRST lose indices 18,
              // 16, ... 0 and become BDFHJLNPRT (10 characters). With an odd length the first and
              // last characters survive.
              for (int i = sbTranslit.Length - 2; i >= 0; i -= 2)
                sbTranslit.Remove(i, 1);
            }

            // Anything beyond 16 characters is cut here, and the assert checks the 16-character
            // limit that leaves room for a two-digit suffix.
            m_strGeneratedParameterCoreName = su.str.SafeSubstring(sbTranslit.ToString(), 0, Sm_MaxGeneratedParameterLength - 2 /*2 znaki są dodawane przez funkcję maksymalnie 2 znaki*/);
            Trace.Assert(m_strGeneratedParameterCoreName.Length <= Sm_MaxGeneratedParameterLength - 2);
          }
        }
        return m_strGeneratedParameterCoreName;
      }
      set
      {
        m_strGeneratedParameterCoreName = value;
      }
    }
    internal string AddNewParameter(object a_ParameterValue)
    {
      return AddNewParameter(a_ParameterValue, null);
    }

    /// <summary>
    /// Dodaje parametr zapytania
    /// </summary>
    /// <param name="a_ParameterValue">Wartość parametru - może być w nawiasie Nullable lub nie wraz z typem danych. Wartość tego parametru jest przekazywana do metody AddNewParameter</param>
    /// <param name="a_dbType">Typ danych dla wstawianego parametru</param>
    /// <returns>Nazwa utworzonego parametru</returns>
    /// <remarks>
    /// Dodaje parametr do właściwości LastAddedParameter oraz AddedParameters
    /// </remarks>
    /// <exception cref="ArgumentOutOfRangeException">Zgłaszany jeżeli udąło się dodać więcej niż 100 parametrów uważanych za nietypowe!</exception>
    internal string AddNewParameter(object a_ParameterValue, DbType? a_dbType)
    {
      // Tries core0 through core99 and takes the first name not yet in m_htParameters, so repeated
      // calls yield core0, core1 and so on. Once all 100 names are taken it throws
      // ArgumentOutOfRangeException. The returned name includes the separator, ready for SQL text,
      // while LastParameterName receives it without.
      string strParamCoreName = ParameterCoreName;
      for (int i = 0; i < 100; i++)
      {
        string strSuggestedParameterName = strParamCoreName + i.ToString();
        // jeżeli nie ma takiego paremetru kwerend, zwracamy jego nazwę
        string strParam = GetParameter(strSuggestedParameterName);
        if (!m_htParameters.ContainsKey(strParam))
        {
          // dodajemy parametr i zwracamy utworzoną nazwę
          this.AddParameter(strSuggestedParameterName, a_ParameterValue);
          if (a_dbType != null)
          {
            // Stored under the parameter name with its separator, the key InsertParameters reads.
            string tmp = strParam;
            // A type already recorded for this name is not overwritten.
            if (!m_dbTypes.ContainsKey(tmp))
              m_dbTypes[tmp] = a_dbType.Value;
          }
          
          return strParam;
        }
      }
      throw new ArgumentOutOfRangeException(Vision.DataAccess.Properties.Resources.UtworzonoPowyzej100Parametr);
    }
    #endregion
    #region metody AddJoin
    /// <summary>
    /// Dodaje nowe złączenie tabel
    /// </summary>
    /// <param name="a_join">definicja złączenia</param>
    public void AddJoin(Join a_join)
    {
      // Joins are not checked for duplicate aliases and render in the order added.
      m_arlJoins.Add(a_join);
    }

    #endregion


    #region AddWhere - różne przeciążenia.
    /// <summary>
    /// Dodaje nowa klauzule do where ( lączy je przez AND - wolimy przez and
    /// </summary>
    /// <param name="a_strWhere">odpowiednia klauzula "WHERE"</param>
    public void AddWhere(string a_strWhere)
    {
      AddWhereAnd(a_strWhere);
    }

    /// <summary>
    /// Dodaje nowa klauzule do where ( lączy je przez AND - wolimy przez and ). Ta metoda działa tylko dla relacji IN, i dodaje relacje w formacie
    /// (pole IN (x, y, z)). 
    /// </summary>
    /// <param name="a_strField"> pole które podlega relacji IN </param>
    /// <param name="a_arlIDs"> lista wartości dla relacji </param>
    public void AddWhereIn(string a_strField, ArrayList a_arlIDs)
    {
      AddWhereIn(a_strField, a_arlIDs, true);
    }

    /// <summary>
    /// 
    /// </summary>
    /// <param name="a_strField">pole które podlega relacji IN</param>
    /// <param name="a_arlIDs"></param>
    /// <param name="a_bConjunctionAnd"></param>
    public void AddWhereIn(string a_strField, ArrayList a_arlIDs, bool a_bConjunctionAnd)
    {
      // Only the connector to earlier conditions changes. The IN list itself is a single
      // SqlCondition over all the values.
      SQL_RELTYPE relType = a_bConjunctionAnd ? SQL_RELTYPE.AND : SQL_RELTYPE.OR;
      AddWhere(a_strField, OP_TYPE.IN, a_arlIDs, relType);
    }

    /// <summary>
    /// Dodaje nowa klauzule do where ( lączy je przez AND - wolimy przez and
    /// </summary>
    /// <param name="a_strWhere">odpowiednia klauzula "WHERE"</param>
    public void AddWhereAnd(string a_strWhere)
    {
      // The raw text becomes a single-node SqlRelType, which is attached to the tree with AND.
      SqlRelType SqlRelType = new SqlRelType(a_strWhere, null, SQL_RELTYPE.AND);
      AddWhere(SqlRelType, SQL_RELTYPE.AND);
    }

    /// <summary>
    /// Dodaje nowa klauzule do where laczac przez OR
    /// </summary>
    /// <param name="a_strWhere">odpowiednia klauzula "WHERE"</param>
    public void AddWhereOr(string a_strWhere)
    {
      // The node built here holds only the given text, so the OR passed to AddWhere is what links
      // it to the conditions added before.
      SqlRelType SqlRelType = new SqlRelType(a_strWhere, null, SQL_RELTYPE.AND);
      AddWhere(SqlRelType, SQL_RELTYPE.OR);
    }

    /// <summary>
    /// Dodaje konkretna definicje do where
    /// </summary>
    /// <param name="a_strField"></param>
    /// <param name="a_OpType"></param>
    /// <param name="a_oValues"></param>
    public void AddWhere(string a_strField, OP_TYPE a_OpType, object a_oValues)
    {
      AddWhere(a_strField, a_OpType, a_oValues, SQL_RELTYPE.AND);
    }

    /// <summary>
    /// Dodaje konkretna definicje do where za pomoca relacji AND z tyu porównania equal
    /// </summary>
    /// <param name="a_strField"></param>
    /// <param name="a_oValues"></param>
    public void AddWhere(string a_strField, object a_oValues)
    {
      AddWhere(a_strField, OP_TYPE.EQUAL, a_oValues, SQL_RELTYPE.AND);
    }

    public string AddWhereReturnParameterName(string a_strField, object a_oValues)
    {
      ArrayList arlValues;
      // A lone value is wrapped in a one-element list so SqlCondition always gets an ArrayList. An
      // ArrayList argument is taken as the value list itself.
      if (a_oValues is ArrayList)
        arlValues = (ArrayList)a_oValues;
      else
      {
        arlValues = new ArrayList();
        arlValues.Add(a_oValues);
      }
      SqlCondition oSqlCondition = new SqlCondition(a_strField, arlValues, OP_TYPE.EQUAL);
      // GetLastRelationFieldName is called with this formatter before the condition joins the
      // tree. FieldName is read afterwards as the return value, so callers learn the name the
      // condition uses for its value.
      oSqlCondition.GetLastRelationFieldName(this);
      AddWhere(oSqlCondition, SQL_RELTYPE.AND);

      return oSqlCondition.FieldName;

    }

    /// <summary>
    /// Dodaje konkretna definicje do where
    /// </summary>
    /// <param name="a_strField">definicja pola</param>
    /// <param name="a_OpType">typ porównania - MORE, LESS, EQUAL, NOT_EQUAL</param>
    /// <param name="a_oValues">wartosci</param>
    /// <param name="a_RelOpType">typ relacji - AND OR</param>
    public void AddWhere(string a_strField, OP_TYPE a_OpType, object a_oValues, SQL_RELTYPE a_RelOpType)
    {
      ArrayList arlValues;
      if (a_oValues is ArrayList)
        arlValues = (ArrayList)a_oValues;
      else
      {
        arlValues = new ArrayList();
        arlValues.Add(a_oValues);
      }

      SqlCondition oSqlCondition = new SqlCondition(a_strField, arlValues, a_OpType);
      AddWhere(oSqlCondition, a_RelOpType);
    }

    /// <summary>
    /// Dodaje nowa klauzule warunkowa
    /// </summary>
    /// <param name="a_SqlCondition">definicja operacji</param>
    /// <param name="a_RelOpType">typu relacji z poprzednim poleceniem AND OR</param>
    public void AddWhere(SqlCondition a_SqlCondition, SQL_RELTYPE a_RelOpType)
    {
      // The first condition becomes the root, and later ones build a left-nested tree. Example: A,
      // then B with OR, then C with AND gives node(node(A, B, OR), C, AND), and GetRelation
      // renders that grouping.
      if (m_SqlRelType == null || m_SqlRelType.IsEmpty)
        m_SqlRelType = new SqlRelType(a_SqlCondition, null, a_RelOpType);
      else
      {
        SqlRelType SqlRelType = new SqlRelType(m_SqlRelType, a_SqlCondition, a_RelOpType);
        m_SqlRelType = SqlRelType;
      }
      m_bHasWhere = true;
    }

    public void AddWhere(SqlRelType a_SqlRelType, SQL_RELTYPE a_RelOpType)
    {
      // Nests the same way as the SqlCondition overload. When the tree is empty, the caller's
      // SqlRelType itself becomes the root, so later conditions attach to that object.
      if (m_SqlRelType == null || m_SqlRelType.IsEmpty)
        m_SqlRelType = a_SqlRelType;
      else
      {
        SqlRelType SqlRelType = new SqlRelType(m_SqlRelType, a_SqlRelType, a_RelOpType);
        m_SqlRelType = SqlRelType;
      }
      m_bHasWhere = true;
    }
    #endregion

    #region Metody AddWhere
    public void AddWhere(VDBField a_vfDefinition, object a_oValue)
    {
      if (a_vfDefinition == null)
        throw new ArgumentNullException();

      AddWhere(a_vfDefinition.Name, a_oValue);
    }

    public void AddWhere(VDBField[] a_arrvfDefinition, object a_oValue)
    {
      // Values are matched to fields by array position, and a length mismatch throws before any
      // condition is added. Each pair goes through AddWhere(name, value), so all conditions use
      // EQUAL and are joined by AND.
      Array valueArray = (Array)a_oValue;
      if (valueArray.Length != a_arrvfDefinition.Length)
        throw new ArgumentOutOfRangeException(string.Format(Vision.DataAccess.Properties.Resources.NiepoprawnaIloscArgumentowZ, valueArray.Length, a_arrvfDefinition.Length));

      for (int i = 0; i < a_arrvfDefinition.Length; i++)
        AddWhere(a_arrvfDefinition[i], valueArray.GetValue(i));
    }

    #endregion

    #region Metody dotyczace ORDER BY
    /// <summary>
    /// 
    /// </summary>
    /// <param name="a_strOrderField"></param>
    /// <param name="a_bAscending">True - asc, False - desc</param>
    public void AddOrderBy(string a_strOrderField, bool a_bAscending)
    {
      // A null field is ignored silently, while text that fails validation throws
      // DataAccessException. Example: AddOrderBy("NAME") then AddOrderBy("ID", false) gives 'NAME
      // ASC, ID DESC'.
      if (a_strOrderField == null)
        return;

      ValidateSqlInjection(a_strOrderField);

      if (m_sbOrderBy.Length > 0)
        m_sbOrderBy.Append(", ");

      m_sbOrderBy.Append(a_strOrderField).Append(' ').Append(a_bAscending ? "ASC" : "DESC");
    }

    /// <summary>
    /// Runs the whole-word check for each listed keyword. Text that passes is appended to ORDER BY
    /// exactly as given.
    /// </summary>
    private void ValidateSqlInjection(string a_strOrderField)
    {
      ValidateSqlInjectionKeyword(a_strOrderField, "SELECT");
      ValidateSqlInjectionKeyword(a_strOrderField, "UPDATE");
      ValidateSqlInjectionKeyword(a_strOrderField, "DELETE");
      ValidateSqlInjectionKeyword(a_strOrderField, "EXEC");
      ValidateSqlInjectionKeyword(a_strOrderField, "INSERT");
      ValidateSqlInjectionKeyword(a_strOrderField, "CREATE");
      ValidateSqlInjectionKeyword(a_strOrderField, "TRUNCATE");
      ValidateSqlInjectionKeyword(a_strOrderField, "DROP");
      ValidateSqlInjectionKeyword(a_strOrderField, "ROLLBACK");
      ValidateSqlInjectionKeyword(a_strOrderField, "COMMIT");
      ValidateSqlInjectionKeyword(a_strOrderField, "TRAN");
      ValidateSqlInjectionKeyword(a_strOrderField, "TRANSACTION");
      ValidateSqlInjectionKeyword(a_strOrderField, "RETURN");
      ValidateSqlInjectionKeyword(a_strOrderField, "SET");
      ValidateSqlInjectionKeyword(a_strOrderField, "SHRINK");
      ValidateSqlInjectionKeyword(a_strOrderField, "BACKUP");
      ValidateSqlInjectionKeyword(a_strOrderField, "RESTORE");
    }

    static private void ValidateSqlInjectionKeyword(string a_strOrderField, string a_strKeyword)
    {
      // Every occurrence of the keyword is located, case-insensitively.
      int nIdx = a_strOrderField.IndexOf(a_strKeyword, StringComparison.InvariantCultureIgnoreCase);
      // An occurrence is rejected only when no letter comes directly before it and none directly
      // after it. Examples: OFFSET passes the SET check because F precedes it, and TRANSFER passes
      // TRAN because S follows it. SET1 and DROP_DATE are rejected, since digits and underscores
      // are not letters.
      while (nIdx >= 0)
      {
        int nIdx2 = nIdx + a_strKeyword.Length;
        if (!(nIdx > 0 && char.IsLetter(a_strOrderField[nIdx - 1])) && !(nIdx2 < a_strOrderField.Length && char.IsLetter(a_strOrderField[nIdx2])))
          throw new DataAccessException(Resources.WalidacjaBezpieczenstwaPolS + a_strOrderField);
        // The next search starts one character after the current hit, so overlapping occurrences
        // are also inspected.
        nIdx = a_strOrderField.IndexOf(a_strKeyword, nIdx + 1, StringComparison.InvariantCultureIgnoreCase);
      }
    }

    /// <summary>
    /// Dodanie definicji sortowania rosnacego
    /// </summary>
    /// <param name="a_strOrderField">definicja pola</param>
    public void AddOrderBy(string a_strOrderField)
    {
      AddOrderBy(a_strOrderField, true);
    }


    /// <summary>
    /// Dodaje do listy pól pole do grupowania
    /// </summary>
    /// <param name="a_strGroupField">definicja pola</param>
    public void AddGroupBy(string a_strGroupField)
    {
      // Unlike AddOrderBy, group fields are not checked and are comma-joined as given.
      if (m_sbGroupBy.Length > 0)
        m_sbGroupBy.Append(", ");

      m_sbGroupBy.Append(a_strGroupField);
    }
    #endregion

    #region FROM - AddTable

    /// <summary>
    /// Dodaje nową tabelę do listy tabel
    /// </summary>
    /// <param name="a_strTable">nazwa tabeli</param>
    public void AddTable(string a_strTable)
    {
      // The explicit check gives a descriptive message before Hashtable.Add would throw on the
      // duplicate key.
      AddTableCheck(a_strTable);
      m_htTables.Add(a_strTable, null);
    }

    public void AddTable(VDBTable a_vtFrom)
    {
      if (a_vtFrom == null)
        throw new ArgumentNullException();

      string strTable = a_vtFrom.TableName;
      AddTableCheck(strTable);
      m_htTables.Add(strTable, null);
    }

    /// <summary>
    /// dodaje tabelę z aliasem
    /// </summary>
    /// <param name="a_strTable">nazwa tabeli</param>
    /// <param name="a_strAlias">alias dla nazwy tabeli</param>
    public void AddTable(string a_strTable, string a_strAlias)
    {
      // Uniqueness is checked on the alias, because the alias is the key. An alias equal to the
      // table name is stored as a bare table, so GetTableList does not print the name twice.
      AddTableCheck(a_strAlias);

      if (a_strAlias.Equals(a_strTable)) // alias taki sam jak nazwa tabeli
        m_htTables.Add(a_strTable, null);
      else
        m_htTables.Add(a_strAlias, a_strTable);
    }

    public void AddTable(SqlFormatter a_SqlFormatter, string a_strAlias)
    {
      AddTableCheck(a_strAlias);

      // GetTableList renders this entry as '(subquery) alias'.
      m_htTables.Add(a_strAlias, a_SqlFormatter);
    }
    #endregion

    #region Metody Return

    private void AddTableCheck(string a_strAlias)
    {
      // The message names the duplicate and says whether it already belongs to a derived table or
      // to a real table behind an alias.
      if (m_htTables.ContainsKey(a_strAlias))
      {
        StringBuilder sbTables = new StringBuilder();
        object itemObj = m_htTables[a_strAlias];
        sbTables.AppendFormat(Vision.DataAccess.Properties.Resources.Aliasy_tablic_musza_byc_niepow, a_strAlias);
        if (itemObj is SqlFormatter)
          sbTables.Append(Vision.DataAccess.Properties.Resources.DoPodzapytania);
        else if (itemObj is string)
          sbTables.AppendFormat(Vision.DataAccess.Properties.Resources.DoTabeli0, itemObj);
        throw new SqlFormatterException(sbTables.ToString());
      }
    }
    #region Metody SELECT
    public IDbCommand ReturnSelectCommand()
    {
      // The factory supplies an empty command, and the subclass's FillSelectCommand puts the query
      // and parameters into it.
      IDbCommand returncommand = m_ParentDBFactory.GetDBCommand();
      FillSelectCommand(returncommand);
      return returncommand;
    }

    /// <summary>
    /// Zwraca zapytanie SELECT
    /// </summary>
    /// <returns></returns>
    public abstract string ReturnSelectQuery();

    /// <summary>
    /// Wypelnia przekazanego Command'a zapytaniem SELECT
    /// </summary>
    /// <param name="a_idcCommSelect"></param>
    public abstract void FillSelectCommand(IDbCommand a_idcCommSelect);

    /// <summary>
    /// SELECT, FROM, JOINy, WHERE, GROUP BY i ORDER BY w tej kolejności (SQL Server, Oracle). Bez pól
    /// zwraca pusty napis.
    /// </summary>
    protected string BuildSelectQuery()
    {
      // Builds the clause sequence shared by the dialects. Example with fields ID and NAME, table
      // EMPLOYEE, one condition and one sort field: 'SELECT ID,NAME FROM EMPLOYEE WHERE ... ORDER
      // BY NAME ASC'. Fields are joined with a bare comma.
      StringBuilder sbQuery = new StringBuilder();
      StringBuilder sbFields = new StringBuilder(GetFieldList());
      StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));

      // With no fields the result is empty, even if tables, joins or conditions exist.
      // ReturnSelectQuery(COUNT) relies on this case to count directly from the table list.
      if (sbFields.Length <= 0)
        return string.Empty;

      // Spacja na końcu - JOIN albo WHERE dopisujemy bezpośrednio za nią
      sbQuery.AppendFormat("SELECT {0} FROM {1} ", sbFields, GetTableList());

      AppendJoinClauses(sbQuery);

      // WHERE follows without a leading space because the FROM part and every join end in one.
      // GROUP BY and ORDER BY carry their own leading space.
      if (sbRelation.Length > 0)
        sbQuery.AppendFormat("WHERE {0}", sbRelation);

      if (m_sbGroupBy.Length > 0)
        sbQuery.AppendFormat(" GROUP BY {0}", m_sbGroupBy);

      if (m_bIncludeOrderBy && m_sbOrderBy.Length > 0)
        sbQuery.AppendFormat(" ORDER BY {0}", m_sbOrderBy);

      return sbQuery.ToString();
    }

    /// <summary>
    /// Join bez aliasu używa nazwy tabeli; join z aliasem może mieć podzapytanie jako źródło
    /// i kwalifikuje pole slave aliasem. Każdy join kończy się spacją.
    /// </summary>
    protected void AppendJoinClauses(StringBuilder sbQuery)
    {
      foreach (Join oJoin in m_arlJoins)
      {
        string strJoinType = JoinTypeToString(oJoin);

        // Unaliased form, for example 'LEFT JOIN ADDRESS ON S.RESIDENCE = ADDRESS.ID ', with both
        // fields verbatim. A subquery is not used on this path.
        if (oJoin.m_strTableAlias == null)
        {
          if (oJoin.m_SqlRelType == null)
            sbQuery.AppendFormat("{0} {1} ON {2} = {3} ", strJoinType, FormatField(oJoin.m_strTable), oJoin.m_strMasterField, oJoin.m_strSlaveField);
          else
            sbQuery.AppendFormat("{0} {1} ON ({2}) ", strJoinType, FormatField(oJoin.m_strTable), oJoin.m_SqlRelType.GetRelation(this));
        }
        else
        {
          string strTableName;

          if (oJoin.m_SubQuery != null)
            strTableName = string.Format("({0})", oJoin.m_SubQuery.ReturnSelectQuery());
          else
            strTableName = FormatField(oJoin.m_strTable);

          // Aliased form, for example 'LEFT JOIN ADDRESS AD ON S.RESIDENCE = AD.ID '. Only the
          // slave field gets the alias prefix; the master field is used as given.
          if (oJoin.m_SqlRelType == null)
            sbQuery.AppendFormat("{0} {1} {2} ON {3} = {2}.{4} ", strJoinType, strTableName, FormatField(oJoin.m_strTableAlias), oJoin.m_strMasterField, oJoin.m_strSlaveField);
          else
            sbQuery.AppendFormat("{0} {1} {2} ON ({3}) ", strJoinType, strTableName, FormatField(oJoin.m_strTableAlias), oJoin.m_SqlRelType.GetRelation(this));
        }
      }
    }

    private static string JoinTypeToString(Join a_join)
    {
      switch (a_join.m_eJoinType)
      {
        case JoinType.InnerJoin:
          return "INNER JOIN";
        case JoinType.LeftJoin:
          return "LEFT JOIN";
        case JoinType.RightJoin:
          return "RIGHT JOIN";
        default:
          return "";
      }
    }

    public enum SELECT_TYPE
    {
      NORMAL,
      DISTINCT,
      COUNT
    }

    /// <summary>
    /// Wraps the dialect's SELECT. DISTINCT and COUNT place it in a derived table named T. Example
    /// for COUNT: 'SELECT COUNT (*) FROM ( SELECT ID FROM EMPLOYEE)T'.
    /// </summary>
    public virtual string ReturnSelectQuery(SELECT_TYPE a_SelectType)
    {
      string strQuery = string.Empty;
      switch (a_SelectType)
      {
        case SELECT_TYPE.NORMAL:
          strQuery = ReturnSelectQuery();
          break;
        case SELECT_TYPE.DISTINCT:
          strQuery = ReturnSelectQuery();
          strQuery = "SELECT DISTINCT * FROM ( " + strQuery + ")T";
          break;
        case SELECT_TYPE.COUNT:
          // ORDER BY is switched off for the inner query, since only the row count is used. It is
          // switched back on once the query text has been produced.
          m_bIncludeOrderBy = false;
          strQuery = ReturnSelectQuery();
          // No fields means an empty inner query, so the count runs straight on the table list,
          // without joins or WHERE.
          if (strQuery == string.Empty)
            strQuery = "SELECT COUNT (*) FROM " + GetTableList();
          else
            strQuery = "SELECT COUNT (*) FROM ( " + strQuery + ")T";
          m_bIncludeOrderBy = true;
          break;
        default:
          break;
      }
      return strQuery;
    }
    #endregion
    #region Metody SELECT PAGED
    /// <summary>
    /// Builds the plain SELECT first, then lets the dialect wrap it for rows a_nBegin to a_nEnd.
    /// </summary>
    public string ReturnSelectPagedQuery(int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters)
    {
      string strCmd = ReturnSelectQuery();
      return ReturnSelectPagedQuery(strCmd, a_nBegin, a_nEnd, a_strFieldID, additionalParameters);
    }

    public abstract string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, AdditionalParameters additionalParameters);

    public abstract string ReturnSelectPagedQuery(string a_strCmd, int a_nBegin, int a_nEnd, string a_strFieldID, string a_strSortBy, string a_strSortByField, AdditionalParameters additionalParameters);

    #endregion
    #region Metody INSERT
    public virtual IDbCommand ReturnInsertCommand()
    {
      IDbCommand returncommand = m_ParentDBFactory.GetDBCommand();
      FillInsertCommand(returncommand);
      return returncommand;
    }

    /// <summary>
    /// Writes every stored field into UPDATE ... SET, then appends the WHERE text. Field order
    /// follows m_arlColumsOrder in SCHEMAORDER mode and hashtable order otherwise.
    /// </summary>
    public virtual string ReturnUpdateQuery()
    {
      StringBuilder sbFields = new StringBuilder();
      StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));

      IEnumerable iteFields = m_htFields.Keys;
      if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
        iteFields = m_arlColumsOrder;

      // In parameter mode each ordinary field is bound to a parameter named GetParameter(field),
      // which is the key AddField used for its DbType. Empty values become DBNull through
      // FormatParameterValue. A name already registered keeps its earlier value.
      if (UsingParameters)
      {
        // UPDATE X SET FIELD1 = @PARAM0, FIELD2 = @PARAM1 WHERE ...
        foreach (string strField in iteFields)
        {
          object oValue = m_htFields[strField];

          if (oValue is DBProc || oValue is VDBField)
          {
            // UPDATE X SET FIELD1 = PROC(...), FIELD2 = GETUTCDATE()
            // UWAGA: Jezeli 'oValue' to VDBField wykorzystujemy funkcje FormatValue - wartość traktowana jako metadata a nie wartość Field
            sbFields.AppendFormat(" {0} = {1},", FormatField(strField), FormatValue(oValue));
          }
          else
          {
            // UPDATE X SET FIELD = @PARAM0 WHERE ....
            string strParam = GetParameter(strField);
            sbFields.AppendFormat("{0} = {1},", FormatField(strField), strParam);
            if (!m_htParameters.ContainsKey(strParam))
              m_htParameters.Add(strParam, FormatParameterValue(oValue));
          }
        }
      }
      else
      {
        foreach (string strField in iteFields)
        {
          sbFields.AppendFormat(" {0} = {1},", FormatField(strField), FormatValue(m_htFields[strField]));
        }
      }

      // Drops the trailing comma left by the last field. With no fields nothing is removed, and
      // SET is followed by nothing.
      EraseLastCharacter(sbFields);
      StringBuilder sbQuery = new StringBuilder();
      sbQuery.AppendFormat("UPDATE {0} SET {1}", GetTableList(), sbFields);
      if (sbRelation.Length > 0)
        sbQuery.AppendFormat(" WHERE {0}", sbRelation);

      // In literal mode, parameter names already registered through AddParameter or
      // AddNewParameter are replaced with formatted values. The WHERE text was rendered at the
      // start, so any parameters its rendering registers exist by now.
      if (!UsingParameters)
        ChangeParameters(sbQuery);



      return sbQuery.ToString();
    }

    /// <summary>
    /// Each stored value is treated as SQL text and placed in parentheses, with no parameters and
    /// no substitution. Example: field NAME holding 'SELECT NAME FROM S WHERE ...' gives 'UPDATE T
    /// SET NAME = (SELECT NAME FROM S WHERE ...)'.
    /// </summary>
    public virtual string ReturnUpdateQueryWithSubqueries()
    {
      StringBuilder sbFields = new StringBuilder();
      StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));

      IEnumerable iteFields = m_htFields.Keys;
      if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
        iteFields = m_arlColumsOrder;

      foreach (string strField in iteFields)
      {
        sbFields.AppendFormat(" {0} = ({1}),", FormatField(strField), m_htFields[strField]);
      }

      EraseLastCharacter(sbFields);
      StringBuilder sbQuery = new StringBuilder();
      sbQuery.AppendFormat("UPDATE {0} SET {1}", GetTableList(), sbFields);
      if (sbRelation.Length > 0)
        sbQuery.AppendFormat(" WHERE {0}", sbRelation);

      return sbQuery.ToString();
    }

    public virtual string ReturnInsertQuery()
    {
      StringBuilder sbInsert =
        new StringBuilder("INSERT INTO ");
      StringBuilder sbValue =
        new StringBuilder(") VALUES (");

      sbInsert.Append(GetTableList()).Append('(');

      IEnumerable iteFields = m_htFields.Keys;

      if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
        iteFields = m_arlColumsOrder;

      int i = 0;
      if (UsingParameters)
      {
        foreach (string strField in iteFields)
        {
          string strParam = GetParameter(strField);

          // The post-increment puts ', ' before every field except the first, in both lists.
          if (i++ > 0)
          {
            sbInsert.Append(", ");
            sbValue.Append(", ");
          }

          sbInsert.Append(FormatField(strField));
          // INSERT INTO (ID) VALUES (@PARAM0)
          sbValue.Append(strParam);
          // dodajemy parametr
          object oFieldValue = m_htFields[strField];
          if (!m_htParameters.ContainsKey(strParam))
            m_htParameters.Add(strParam, FormatParameterValue(oFieldValue));
        }
      }
      else
      {
        foreach (string strField in iteFields)
        {
          if (i++ > 0)
          {
            sbInsert.Append(", ");
            sbValue.Append(", ");
          }
          object oFieldValue = m_htFields[strField];

          // In literal mode column names go in as stored, without FormatField.
          sbInsert.Append(strField);
          sbValue.Append(FormatValue(oFieldValue));
        }
      }
      sbInsert.Append(sbValue).Append(')');

      if (!UsingParameters)
        ChangeParameters(sbInsert);

      return sbInsert.ToString();
    }

    /// <summary>
    /// Values that IsEmptyValue treats as empty are bound as DBNull.Value.
    /// </summary>
    private object FormatParameterValue(object value)
    {
      return IsEmptyValue(value) ? DBNull.Value : value;
    }

    /// <summary>
    /// Builds only the column list, then appends a_subQuery, which must return columns in the same
    /// order. Example: 'INSERT INTO T(ID, NAME) SELECT ...'.
    /// </summary>
    public virtual string ReturnInsertQueryWithSubQuery(string a_subQuery)
    {
      StringBuilder sbInsert =
        new StringBuilder("INSERT INTO ");

      sbInsert.Append(GetTableList()).Append('(');

      IEnumerable iteFields = m_htFields.Keys;

      if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
        iteFields = m_arlColumsOrder;

      int i = 0;
      foreach (string strField in iteFields)
      {
        if (i++ > 0)
        {
          sbInsert.Append(", ");
        }
        sbInsert.Append(strField);
      }
      sbInsert.Append(") ").Append(a_subQuery);

      return sbInsert.ToString();
    }

    public virtual IDbCommand ReturnDeleteCommand()
    {
      IDbCommand returncommand = m_ParentDBFactory.GetDBCommand();
      FillDeleteCommand(returncommand);
      return returncommand;
    }

    /// <summary>
    /// Metoda zwraca używany warunek SQL WHERE na podstawie ustawianej m_SqlRelType (podobnie jak metoda ReturnUpdateQuery)...
    /// </summary>
    /// <returns></returns>
    public virtual string ReturnDeleteQuery()
    {
      // Produces 'DELETE FROM table', followed by WHERE text when conditions exist. With no
      // conditions every row of the listed table is targeted.
      StringBuilder sbQuery = new StringBuilder();
      sbQuery.AppendFormat("DELETE FROM {0} ", GetTableList());

      StringBuilder sbRelation = new StringBuilder(m_SqlRelType.GetRelation(this));
      if (sbRelation.Length > 0)
        sbQuery.AppendFormat(" WHERE {0}", sbRelation);

      if (!UsingParameters)
        ChangeParameters(sbQuery);

      return sbQuery.ToString();
    }

    public void FillDeleteCommand(IDbCommand a_idcCommDelete)
    {
      // Fills only a command that has no text yet. Parameters are attached whether or not
      // UsingParameters is set, and InsertParameters then clears the list.
      if (a_idcCommDelete == null)
        throw new ArgumentNullException("a_idcCommDelete");

      if (string.IsNullOrEmpty(a_idcCommDelete.CommandText))
      {
        a_idcCommDelete.CommandText = ReturnDeleteQuery();
        InsertParameters(a_idcCommDelete);
      }
    }

    public void FillInsertCommand(IDbCommand a_idcCommInsert)
    {
      if (a_idcCommInsert == null)
        throw new ArgumentNullException();

      // A command that already has text is left alone, so filling twice neither rebuilds the query
      // nor adds its parameters again.
      if (!string.IsNullOrEmpty(a_idcCommInsert.CommandText))
        return;


      a_idcCommInsert.CommandText = ReturnInsertQuery();
      if (UsingParameters)
        InsertParameters(a_idcCommInsert);
    }
    #endregion

    public virtual IDbCommand ReturnUpdateCommand()
    {
      IDbCommand returncommand = m_ParentDBFactory.GetDBCommand();
      FillUpdateCommand(returncommand);
      return returncommand;
    }

    public void FillUpdateCommand(IDbCommand a_idcCommUpdate)
    {
      if (a_idcCommUpdate == null)
        throw new ArgumentNullException("a_idcCommUpdate");

      // Same guard as the other fill methods. Parameters are attached only in parameter mode,
      // where ReturnUpdateQuery registered them.
      if (a_idcCommUpdate.CommandText == null || a_idcCommUpdate.CommandText == "")
      {
        a_idcCommUpdate.CommandText = ReturnUpdateQuery();
        if (UsingParameters)
          InsertParameters(a_idcCommUpdate);
      }
    }

    #region Metody MERGE

    /// <summary>
    /// The base dialect has no native MERGE. Dialects that support one can override this and use
    /// ReturnStandardMergeQuery.
    /// </summary>
    public virtual string ReturnMergeQuery(DBSchemaInfo.SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
    {
      throw new NotSupportedException(Resources.TaBazaDanychNieObslugujeK);
    }

    /// <summary>
    /// Emulates MERGE with statements separated by ';', run in order: update, then insert, then
    /// delete. Each is built by a fresh formatter from the factory. Since the update comes first,
    /// rows the insert adds are not touched by it. The Before and After hooks are empty here.
    /// </summary>
    public virtual string ReturnMergeFallbackQuery(DBSchemaInfo.SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
    {
      StringBuilder sbQuery = new StringBuilder();
      MergeFallback_AppendBefore(a_table, a_sourceName, sbQuery);


      if(a_update)
        MergeFallback_AppendUpdate(a_table, a_sourceName, sbQuery);
      if(a_insert)
        MergeFallback_AppendInsert(a_table, a_sourceName, sbQuery);
      if(a_delete)
        MergeFallback_AppendDelete(a_table, a_sourceName, sbQuery);

      MergeFallback_AppendAfter(a_table, a_sourceName, sbQuery);

      return sbQuery.ToString();
    }

    protected virtual void MergeFallback_AppendBefore(DBSchemaInfo.SchemeTable a_table, string a_sourceName, StringBuilder a_sbQuery)
    {
    }
    protected virtual void MergeFallback_AppendAfter(DBSchemaInfo.SchemeTable a_table, string a_sourceName, StringBuilder a_sbQuery)
    {
    }

    protected virtual void MergeFallback_AppendDelete(DBSchemaInfo.SchemeTable a_table, string a_sourceName, StringBuilder a_sbQuery)
    {
      // Deletes target rows whose primary key has no match in the source, in outline 'DELETE FROM
      // T WHERE NOT EXISTS (SELECT ID FROM S WHERE S.ID = T.ID)'. SqlCondition supplies the exact
      // NOT EXISTS wording.
      SqlFormatter sqlMaker = m_ParentDBFactory.GetFormatterInstance();

      List<string> fields = new List<string>();
      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (column.PrimaryKey)
          fields.Add(column.Name);
      }
      sqlMaker.AddTable(a_table.Name);

      sqlMaker.AddWhere(new SqlCondition(this.ReturnFieldSelect(a_sourceName, a_table.Name, fields, fields), OP_TYPE.NOT_EXISTS), SQL_RELTYPE.AND);


      string strQuerySub = sqlMaker.ReturnDeleteQuery();

      a_sbQuery.Append(strQuerySub).Append(";");


    }

    protected virtual void MergeFallback_AppendUpdate(DBSchemaInfo.SchemeTable a_table, string a_sourceName, StringBuilder a_sbQuery)
    {
      SqlFormatter sqlMaker = m_ParentDBFactory.GetFormatterInstance();

      // One-element list reused for every column. ReturnFieldSelect turns its content into a
      // string before the next change, so earlier fields keep their own subqueries.
      List<string> nullFields = new List<string>(1);
      List<string> pkFields = new List<string>();

      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (column.PrimaryKey)
          pkFields.Add(column.Name);
      }


      // Placeholder slot that is overwritten with each non-key column name below.
      nullFields.Add(string.Empty);

      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        
        
        if(!pkFields.Contains(column.Name))
        {
          nullFields[0] = column.Name;
          // Each non-key column gets a correlated subquery as its value, for example NAME =
          // (SELECT NAME FROM S WHERE S.ID = T.ID) once ReturnUpdateQueryWithSubqueries adds the
          // parentheses. AddField's default name reduction applies to the column name.
          sqlMaker.AddField(column.Name, ReturnFieldSelect(a_sourceName, a_table.Name, nullFields, pkFields));
        }
      }

      sqlMaker.AddTable(a_table.Name);

      // The EXISTS condition limits the update to target rows that have a source row with the same
      // key.
      sqlMaker.AddWhere(new SqlCondition(this.ReturnFieldSelect(a_sourceName, a_table.Name, pkFields, pkFields), OP_TYPE.EXISTS), SQL_RELTYPE.AND);


      string strQuerySub = sqlMaker.ReturnUpdateQueryWithSubqueries();

      a_sbQuery.Append(strQuerySub).Append(";");


    }

    protected virtual void MergeFallback_AppendInsert(DBSchemaInfo.SchemeTable a_table, string a_sourceName, StringBuilder a_sbQuery)
    {
      // Uses three formatters: a key lookup in the target, a select of all columns from source
      // rows that fail that lookup, and the INSERT column list.
      SqlFormatter sqlMakerWhere = m_ParentDBFactory.GetFormatterInstance();
      SqlFormatter sqlMakerMain = m_ParentDBFactory.GetFormatterInstance();
      SqlFormatter sqlMakerSubQuery = m_ParentDBFactory.GetFormatterInstance();

      List<string> fields = new List<string>();


      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (column.PrimaryKey)
          fields.Add(column.Name);
      }



      // sub query  
      sqlMakerSubQuery.AddTable(a_table.Name);

      // Insert
      sqlMakerMain.AddTable(a_table.Name);


      // Correlates target and source on each key, for example T.ID = S.ID. AddWhere joins the key
      // comparisons with AND.
      string strJoinKeyTemplate = "{0}.{1} = {2}.{1}";
      foreach (string fKey in fields)
      {
        sqlMakerSubQuery.AddField(fKey);
        sqlMakerSubQuery.AddWhere(string.Format(strJoinKeyTemplate, sqlMakerSubQuery.FormatField(a_table.Name), sqlMakerSubQuery.FormatField(fKey), sqlMakerSubQuery.FormatField(a_sourceName)));
      }

      // Main Query Insert
      sqlMakerWhere.AddTable(a_sourceName);



      sqlMakerWhere.AddWhere(new SqlCondition(sqlMakerSubQuery.ReturnSelectQuery(), OP_TYPE.NOT_EXISTS), SQL_RELTYPE.AND);

      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        sqlMakerWhere.AddField(column.Name);
        sqlMakerMain.AddField(column.Name);
      }


      // In outline: 'INSERT INTO T(ID, NAME) SELECT ID,NAME FROM S WHERE NOT EXISTS (SELECT ID
      // FROM T WHERE T.ID = S.ID)'. The dialect's ReturnSelectQuery supplies the exact select
      // text.
      string strQuerySub = sqlMakerMain.ReturnInsertQueryWithSubQuery(sqlMakerWhere.ReturnSelectQuery());

      a_sbQuery.Append(strQuerySub).Append(";");
    }

    /// <summary>
    /// Builds 'SELECT fields FROM a_tableName WHERE a_tableName.key = a_tmpTableName.key AND ...'
    /// with a fresh formatter, so this formatter's state is untouched. Names go through the new
    /// instance's FormatField.
    /// </summary>
    protected string ReturnFieldSelect(string a_tableName, string a_tmpTableName, List<string> a_fields, List<string> a_keys)
    {
      SqlFormatter sqlMaker = m_ParentDBFactory.GetFormatterInstance();
      sqlMaker.AddTable(a_tableName);

      foreach (string field in a_fields)
      {
        sqlMaker.AddField(field);
      }

      string tmpl = "{0}.{1} = {2}.{1}";
      foreach (string key in a_keys)
      {
        sqlMaker.AddWhereAnd(string.Format(tmpl, sqlMaker.FormatField(a_tableName), sqlMaker.FormatField(key), sqlMaker.FormatField(a_tmpTableName)));
      }

      return sqlMaker.ReturnSelectQuery();
    }

    /// <summary>
    /// Zwraca standardowe zapytanie MERGE
    /// </summary>
    protected string ReturnStandardMergeQuery(DBSchemaInfo.SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
    {
      // Produces, in outline, 'MERGE INTO T AS target USING S AS source ON (source.ID = target.ID)
      // WHEN MATCHED THEN UPDATE SET ... WHEN NOT MATCHED THEN INSERT (...) VALUES (...);'. The
      // semicolon is written before the After hook, so hook output follows the finished statement.
      StringBuilder sbQuery = new StringBuilder();

      // Aliases go through FormatField so a dialect can delimit them.
      string strTargetAlias = FormatField("target");
      string strSourceAlias = FormatField("source");

      Merge_AppendBefore(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);

      Merge_AppendMergeAndUsing(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);
      Merge_AppendOn(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);
      if (a_update)
        Merge_AppendUpdate(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);
      if (a_insert)
        Merge_AppendInsert(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);

      if (a_delete)
        Merge_AppendDelete(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);

      sbQuery.Append(";");

      Merge_AppendAfter(a_table, strTargetAlias, a_sourceName, strSourceAlias, sbQuery);

      return sbQuery.ToString();
    }

    protected virtual void Merge_AppendBefore(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
    }

    protected virtual void Merge_AppendAfter(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
    }

    protected virtual void Merge_AppendDelete(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
      // The base dialect does not support deletion here, so a_delete throws unless a subclass
      // overrides this.
      throw new NotSupportedException(Resources.TaBazaDanychNieObslugujeW);
    }

    protected virtual void Merge_AppendInsert(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
      a_sbQuery.Append(" WHEN NOT MATCHED THEN INSERT (");
      StringBuilder sbValues = new StringBuilder(") VALUES (");
      bool bFirst = true;
      // Inserts every column, keys included, each taken from the source alias: (ID, NAME) VALUES
      // (source.ID, source.NAME).
      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (!bFirst)
        {
          a_sbQuery.Append(", ");
          sbValues.Append(", ");
        }
        bFirst = false;

        a_sbQuery.AppendFormat("{0}", FormatField(column.Name));
        sbValues.AppendFormat("{0}.{1}", a_sourceAlias, FormatField(column.Name));
      }
      a_sbQuery.Append(sbValues);

      a_sbQuery.Append(")");
    }

    protected virtual void Merge_AppendUpdate(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
      a_sbQuery.Append(" WHEN MATCHED THEN UPDATE SET ");
      bool bFirst = true;

      List<string> keys = new List<string>();
      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (column.PrimaryKey)
          keys.Add(column.Name);
      }

      // Skips key columns, since they are the ON match columns. If every column is a key, the SET
      // list stays empty.
      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (!keys.Contains(column.Name))
        {
          if (!bFirst)
            a_sbQuery.Append(", ");
          bFirst = false;
          a_sbQuery.AppendFormat("{0}.{1} = {2}.{3}", a_targetAlias, FormatField(column.Name), a_sourceAlias, FormatField(column.Name));
        }
      }
    }

    protected virtual void Merge_AppendOn(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
      a_sbQuery.Append(" ON (");
      bool bFirst = true;

      List<string> keys = new List<string>();
      foreach (DBSchemaInfo.SchemeColumn column in a_table.Columns)
      {
        if (column.PrimaryKey)
          keys.Add(column.Name);
      }

      // Joins the key comparisons with AND. A table with no primary-key columns yields ' ON ()'.
      foreach (string key in keys)
      {
        if (!bFirst)
          a_sbQuery.Append(" AND ");
        bFirst = false;
        a_sbQuery.AppendFormat("{0}.{1} = {2}.{3}", a_sourceAlias, FormatField(key), a_targetAlias, FormatField(key));
      }

      a_sbQuery.Append(")");
    }

    protected virtual void Merge_AppendMergeAndUsing(DBSchemaInfo.SchemeTable a_table, string a_targetAlias, string a_sourceName, string a_sourceAlias, StringBuilder a_sbQuery)
    {
      a_sbQuery.AppendFormat("MERGE INTO {0} AS {1}", FormatField(a_table.Name), a_targetAlias);
      a_sbQuery.AppendFormat(" USING {0} AS {1}", FormatField(a_sourceName), a_sourceAlias);
    }
    #endregion
    #region Metody MULTICOMMAND

    /// <summary>
    /// Wykonuje multicommand, tłumacząc go dobrze również dla systemu orakowego, zwraca flagę czy dało
    /// się przetłuamczyć też to polecenie.
    /// </summary>
    /// <param name="a_arlCommand">Lista komend SQL do wykonania</param>
    /// <exception cref="ArgumentNullException">Zgłaszany w przypadku przekazania pustego parametru a_arlCommand</exception>
    /// <exception cref="NotSupportedException">Zgłaszany jeżeli formatter nie obsługuje zapytań multicommand</exception>
    public virtual int ExecuteMultiCommand(ArrayList a_arlCommand)
    {
      // A null command from ReturnMultiCommand means the dialect cannot build one and is reported
      // as NotSupportedException. Otherwise the count returned by ExecuteNonQuery is passed on.
      IDbCommand dbCommand = ReturnMultiCommand(a_arlCommand);
      if (dbCommand != null)
        return dbCommand.ExecuteNonQuery();
      else
        throw new NotSupportedException(Resources.Musisz_zaimplementowac_Execute);
    }

    /// <summary>
    /// Zwraca command dla zapytań multicommand
    /// </summary>
    /// <param name="a_arlCommand">Lista komend do wykonania</param>
    /// <exception cref="ArgumentNullException">Zgłaszany w przypadku przekazania pustego parametru a_arlCommand</exception>
    /// <exception cref="NotSupportedException">Zgłaszany jeżeli formatter nie obsługuje zapytań multicommand</exception>
    public virtual IDbCommand ReturnMultiCommand(ArrayList a_arlCommand)
    {
      IDbCommand sqlCommand = m_ParentDBFactory.GetDBCommand();
      // Returns null when FillMultiCommand reports failure; the base version always returns true.
      if (FillMultiCommand(sqlCommand, a_arlCommand))
        return sqlCommand;
      else
        return null;
    }

    /// <summary>
    /// Wypełnia zawartość pustego command zapytaniami multicommand
    /// </summary>
    /// <param name="a_sqlCommand">Ręcznie tworzony command dla zapytań multicommand</param>
    /// <param name="a_arlCommand">Lista komend do wykonania</param>
    /// <exception cref="ArgumentNullException">Zgłaszany w przypadku przekazania pustego parametru a_arlCommand</exception>
    /// <exception cref="NotSupportedException">Zgłaszany jeżeli formatter nie obsługuje zapytań multicommand</exception>
    public virtual bool FillMultiCommand(IDbCommand a_sqlCommand, ArrayList a_arlCommand)
    {
      // A null list counts as success and leaves CommandText untouched. Otherwise the elements are
      // written through their ToString and joined with '; ' into one batch: A and B give 'A; B'.
      // The null-command check runs only after the text is built.
      if (a_arlCommand == null)
        return true;

      StringBuilder strCommandText = new StringBuilder();
      foreach (object obj in a_arlCommand)
      {
        if (strCommandText.Length > 0)
          strCommandText.Append ("; ");
        strCommandText.Append(obj);
      }

      if (a_sqlCommand == null)
        throw new ArgumentNullException();

      a_sqlCommand.CommandText = strCommandText.ToString();

      return true;
    }
    #endregion

    /// <summary>
    /// Metoda mówi czy dane słowo jest zarezerwowane dla sql serwera, 
    /// To znaczy czy zachodzi konieczność użycia bloków ujmujących je w nawiasy [ ]
    /// </summary>
    /// <param name="aWord"></param>
    /// <returns></returns>
    public virtual bool IsReservedWord(string aWord)
    {
      // The base dialect knows no reserved words; subclasses override this to force delimiting.
      return false;
    }


    public virtual bool NeedsDelimiters(string a_name)
    {
      // Checks one name part. Empty, whitespace-only or reserved names always need delimiting.
      // Examples: '1ABC' does (leading digit, not all digits), '123' does not, 'FIRST NAME' does
      // (space). 'A.PRICE*A.NUMBER' and 'SUM(A-B)' do not, because '*' or '(' marks an expression.
      if (string.IsNullOrWhiteSpace(a_name) || IsReservedWord(a_name))
        return true;

      // Nazwy pól nie mogą zaczynać się od cyfry, chyba że zawierają wyłącznie cyfry.
      if (char.IsDigit(a_name[0]) && !a_name.All(char.IsDigit))
        return true;

      // Dodanie overloadu na * - do sumowania i innych działań na kolumnach

      // Jeżeli podano pola wyliczeniowe typu total(a.price*a.number)

      return (a_name.IndexOfAny(SpecialChars) >= 0 ) && !a_name.Contains("*") && !a_name.Contains("(") ;


    }

    /// <summary>
    /// Dostarcza listę znaków do sprawdzenia w NeedsDelimiters.
    /// </summary>
    virtual protected char[] SpecialChars
    {
      // Overridable so a dialect can widen the set that NeedsDelimiters checks.
      get
      {
        return Sm_specialChars;
      }
    }

    public virtual string Delimit(string a_name)
    {
      // Returns the name unchanged, so with this base version DelimitIfNeeded and FormatField
      // leave names as they are unless a subclass adds delimiters.
      return a_name;
    }

    public virtual string DelimitIfNeeded(string a_name)
    {
      return NeedsDelimiters(a_name) ? Delimit(a_name) : a_name;
    }

    public virtual string FormatValueUnicode(object a_oValue)
    {
      return FormatValue(a_oValue);
    }

    public virtual string FormatField(object a_oName)
    {
      // A SqlFormatter argument is rendered as its SELECT in parentheses; anything else is
      // converted to text. Easy-format mode skips delimiting. Otherwise each dot-separated part is
      // delimited on its own: with a Delimit that adds brackets, 'E.FIRST NAME' becomes 'E.[FIRST
      // NAME]'.
      if (a_oName == null)
        throw new ArgumentNullException();

      SqlFormatter sqlFormatter = a_oName as SqlFormatter;
      if (sqlFormatter != null)
        return "(" + sqlFormatter.ReturnSelectQuery() + ")";

      string name = Convert.ToString(a_oName);
      if (UsingEasyFormat)
        return name;

      string[] portions = name.Split('.');
      return string.Join(".", portions.Select(DelimitIfNeeded));
    }

    public virtual string GetParameter(string a_strParameterName)
    {
      // We need to make sure the parameter name won't contain spaces
      return m_strParamSeparator + a_strParameterName.Replace(' ', '_');
    }

    /// <summary>
    /// Returns the value unchanged in the base dialect.
    /// </summary>
    public virtual string FormatWildChars(string a_strValue)
    {
      return a_strValue;
    }

    public virtual string GetRelationDBSpecific(string a_strField, OP_TYPE a_opType, string a_strValue)
    {
      switch (a_opType)
      {
        case OP_TYPE.LIKE_CI:
          return "UPPER(" + a_strField + ") LIKE UPPER(" + a_strValue + ")";
        case OP_TYPE.NOT_LIKE_CI:
          return "UPPER(" + a_strField + ") NOT LIKE UPPER(" + a_strValue + ")";
        default:
          return string.Empty;
      }
    }

    /// <summary>
    /// The base dialect has no special subquery form and returns an empty string.
    /// </summary>
    public virtual string GetRelationDBSpecific(string a_subQuery, OP_TYPE a_opType)
    {
      return string.Empty;
    }

    #endregion

    #region Metody prywatne/protected
    /// <summary>
    /// Used to drop a trailing comma; a null or empty builder is left unchanged.
    /// </summary>
    protected void EraseLastCharacter(StringBuilder a_sbText)
    {
      if (a_sbText != null && a_sbText.Length > 0)
        a_sbText.Remove(a_sbText.Length - 1, 1);
    }

    /// <summary>
    /// Joins entries with a bare comma, passing each whole entry to DelimitIfNeeded without
    /// splitting on dots as FormatField does. Order comes from m_arlColumsOrder in SCHEMAORDER mode
    /// and from the hashtable otherwise.
    /// </summary>
    protected string GetFieldList()
    {
      StringBuilder sb = new StringBuilder();

      if (ColumnsOrder == eColumnsOrder.SCHEMAORDER)
      {
        foreach (string strTable in m_arlColumsOrder)
        {
          if (sb.Length > 0)
            sb.Append(',');
          sb.Append(DelimitIfNeeded(strTable));
        }
      }
      else
      {
        foreach (string strTable in m_htFields.Keys)
        {
          if (sb.Length > 0)
            sb.Append(',');
          sb.Append(DelimitIfNeeded(strTable));
        }
      }
      return sb.ToString();
    }

    protected virtual string GetTableList()
    {
      return GetTableList(null);
    }
    /// <summary>
    /// Lists m_htTables entries comma-separated, each optionally prefixed by the formatted schema
    /// name and a dot. Examples: bare EMPLOYEE gives EMPLOYEE, alias E gives 'EMPLOYEE E', a
    /// derived table gives '(SELECT ...) E'. A NOLOCK entry for the key adds 'WITH(NOLOCK) ', and a
    /// bare name is then not passed through FormatField.
    /// </summary>
    protected virtual string GetTableList(string a_strSchemaName)
    {
      StringBuilder sb = new StringBuilder();

      foreach (string strTable in m_htTables.Keys)
      {
        if (sb.Length > 0)
          sb.Append(',');

        object aliasOrDbObject = m_htTables[strTable];
        if (aliasOrDbObject == null)
        {
          // We don't need to use the alias
          // -> Table name must be delimited if it contains spaces
          if (a_strSchemaName != null)
            sb.Append(FormatField(a_strSchemaName) + ".");
          if (m_htNoLocks[strTable] != null)
          {
            // Append nolock
            sb.Append(string.Format("{0} WITH(NOLOCK) ", strTable));
          }
          else
            sb.Append(FormatField(strTable));
        }
        else
        {
          // We use table alias, no delimiters are needed
          if (a_strSchemaName != null)
            sb.Append(FormatField(a_strSchemaName) + ".");

          if (m_htNoLocks[strTable] != null)
          {
            // Append nolock
            sb.Append(string.Format("{0} {1} WITH(NOLOCK) ", FormatField(aliasOrDbObject), strTable));
          }
          else
            sb.Append(string.Format("{0} {1}", FormatField(aliasOrDbObject), strTable));
        }
      }
      return sb.ToString();
    }

    #region WithNoLock methods

    /// <summary>
    /// Dodaje tabele lub alias tabeli do listy tabel wywolywanych z WITH(NOLOCK)
    /// </summary>
    /// <param name="a_strTable"></param>
    public void AddWithNolock(string a_strTable)
    {
      // The key must match the m_htTables key, which is the alias for aliased tables. Repeated
      // calls are ignored.
      if (!m_htNoLocks.ContainsKey(a_strTable))
        m_htNoLocks.Add(a_strTable, a_strTable);
    }

    #endregion

    /// <summary>
    /// Replaces every occurrence of each parameter name with FormatValue of its value. Matching is
    /// by plain substring, in the list's enumeration order.
    /// </summary>
    protected StringBuilder ChangeParameters(StringBuilder a_sbQuery)
    {
      if (a_sbQuery == null)
        throw new ArgumentNullException();

      IDictionaryEnumerator ide = m_htParameters.GetEnumerator();
      while (ide.MoveNext())
      {
        a_sbQuery.Replace(((string)ide.Key), FormatValue(ide.Value));
      }
      return a_sbQuery;
    }
    /// <summary>
    /// Adds one factory-made parameter per registered name, typed when m_dbTypes holds a type under
    /// that exact name. It then clears the parameter list so the formatter can build again;
    /// m_dbTypes is kept.
    /// </summary>
    protected virtual IDbCommand InsertParameters(IDbCommand a_idccommQuery)
    {
      foreach (string strParamName in m_htParameters.Keys)
      {
        if (m_dbTypes.ContainsKey(strParamName))
        {
          a_idccommQuery.Parameters.Add(
           m_ParentDBFactory.GetDBParameter(strParamName, m_htParameters[strParamName], m_dbTypes[strParamName]));
        }
        else
        {
          a_idccommQuery.Parameters.Add(
           m_ParentDBFactory.GetDBParameter(strParamName, m_htParameters[strParamName]));
        }

      }

      ClearParameters();

      return a_idccommQuery;

    }
    /// <summary>
    /// Lists parameter names comma-separated, in the list's enumeration order.
    /// </summary>
    protected StringBuilder GetParameterNamesList()
    {
      StringBuilder sb = new StringBuilder();

      foreach (string strParamName in m_htParameters.Keys)
      {
        if (sb.Length > 0)
          sb.Append(", ");
        sb.Append(strParamName);
      }

      return sb;

    }

    #endregion

    /// <summary>
    /// Decides which values are bound as DBNull in parameter mode.
    /// </summary>
    public bool IsEmptyValue(object a_oValue)
    {
      if (TreatSpecificStructValuesAsDbNull)
        return Entity.IsEmptyValue(a_oValue);
      else
        return null == a_oValue || DBNull.Value == a_oValue;
    }

    /// <summary>
    /// Wyswietla postac zapytania wykonywanego do bazy danych, z przejsciami do nowej linii
    /// przed glownymi klauzulami (do debugu zapytań).
    /// </summary>
    /// <returns></returns>
    public string DumpSelectQuery()
    {
      // Forces literal mode so values appear inline, and restores the caller's flag in finally
      // even if building throws.
      bool bUsingParameters = m_bUsingParameters;
      try
      {
        m_bUsingParameters = false;

        StringBuilder sb = new StringBuilder(ReturnSelectQuery());

        // Line breaks are added by plain text replacement, so matches inside names or values are
        // split as well.
        sb.Replace("FROM", "\nFROM").Replace("LEFT", "\nLEFT").Replace("WHERE", "\nWHERE").Replace("ORDER BY", "\nORDER BY");

        return sb.ToString();
      }
      finally
      {
        m_bUsingParameters = bUsingParameters;
      }
    }

    /// <summary>
    /// Wyswietla postac zapytania wykonywanego do bazy danych, z przejsciami do nowej linii
    /// przed glownymi klauzulami (do debugu zapytań).
    /// </summary>
    /// <returns></returns>
    public string DumpUpdateQuery()
    {
      // Uses the same literal-mode swap as DumpSelectQuery. In this mode ReturnUpdateQuery
      // registers no field parameters, so the parameter list does not grow.
      bool bUsingParameters = m_bUsingParameters;
      try
      {
        m_bUsingParameters = false;

        StringBuilder sb = new StringBuilder(ReturnUpdateQuery());

        sb.Replace(" SET ", "\nSET ").Replace(" WHERE ", "\nWHERE ").Replace(" ORDER BY ", "\nORDER BY ");

        return sb.ToString();
      }
      finally
      {
        m_bUsingParameters = bUsingParameters;
      }
    }

    /// <summary>
    /// Wyswietla postac zapytania wykonywanego do bazy danych, z przejsciami do nowej linii
    /// przed glownymi klauzulami (do debugu zapytań).
    /// </summary>
    /// <returns></returns>
    public string DumpInsertQuery()
    {
      // Uses the same literal-mode swap, so ReturnInsertQuery inlines values instead of
      // registering parameters.
      bool bUsingParameters = m_bUsingParameters;
      try
      {
        m_bUsingParameters = false;

        StringBuilder sb = new StringBuilder(ReturnInsertQuery());

        sb.Replace(" VALUES ", "\nVALUES ");

        return sb.ToString();
      }
      finally
      {
        m_bUsingParameters = bUsingParameters;
      }
    }

    /// <summary>
    /// Wyswietla postac zapytania wykonywanego do bazy danych, z przejsciami do nowej linii
    /// przed glownymi klauzulami (do debugu zapytań).
    /// </summary>
    /// <returns></returns>
    public string DumpDeleteQuery()
    {
      // Uses the same literal-mode swap, so registered parameter names are substituted with
      // values.
      bool bUsingParameters = m_bUsingParameters;
      try
      {
        m_bUsingParameters = false;

        StringBuilder sb = new StringBuilder(ReturnDeleteQuery());

        sb.Replace(" WHERE ", "\nWHERE ");

        return sb.ToString();
      }
      finally
      {
        m_bUsingParameters = bUsingParameters;
      }
    }

    public virtual string DumpMergeQuery(DBSchemaInfo.SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
    {

      // No flag swap here. The MERGE text is used as built and broken before WHEN, USING and ON
      // and after each semicolon.
      StringBuilder sb = new StringBuilder(ReturnMergeQuery(a_table, a_sourceName, a_insert, a_update, a_delete));
      sb.Replace(" WHEN ", "\nWHEN ").Replace(" USING ", "\nUSING ").Replace(" ON ", "\nON ").Replace(";", ";\n\n");
      return sb.ToString();
    }
    public virtual string DumpMergeFallbackQuery(DBSchemaInfo.SchemeTable a_table, string a_sourceName, bool a_insert, bool a_update, bool a_delete)
    {
      StringBuilder sb = new StringBuilder(ReturnMergeFallbackQuery(a_table, a_sourceName, a_insert, a_update, a_delete));
      sb.Replace(";", ";\n\n").Replace("(SELECT", "\n(SELECT")
        .Replace(" FROM", "\nFROM").Replace(" WHERE", "\nWHERE").Replace(" INNER JOIN", "\nINNER JOIN");
      return sb.ToString();
    }

    #region Clear/Remove methods
    public void ClearParameters()
    {
      m_htParameters.Clear();
    }

    #endregion


    #region Static Helper Methods
    /// <summary>
    /// Turns a command into readable SQL with parameter values inlined, for logging. A null command
    /// gives null, and one without parameters gives its text unchanged. Any exception inside is
    /// caught and returned as a message followed by the original text.
    /// </summary>
    public static string Parametric2Textual(IDbCommand a_dbCommand)
    {

      if (a_dbCommand == null) return null;
      if (a_dbCommand.Parameters.Count == 0) return a_dbCommand.CommandText;
      try
      {
        string paramName = ((IDataParameter)a_dbCommand.Parameters[0]).ParameterName;
        // The first parameter's name sets the style: a leading '@' or ':' means named parameters,
        // anything else means positional '?' markers.
        if (!string.IsNullOrEmpty(paramName) && paramName.Length > 1 && (paramName[0] == '@' || paramName[0] == ':'))
        {
          //skoro mamy do czynienia z named parameter - to zastosujmy regex
          string strBuilder = a_dbCommand.CommandText;
          for (int i = a_dbCommand.Parameters.Count - 1; i >= 0; i--)
          {
            // Each name is used as a regex with the lookahead (?!\w), so '@p1' does not match the
            // start of '@p10'.
            IDataParameter param = (IDataParameter)a_dbCommand.Parameters[i];
            //Warto zachłannie pozamieniać parametry we względnym odwrotnym porzadku (nazwy rosnące alfabetycznie) - 
            //bo jeżeli dwa oba parametry maja taki sam prefix nazwy, np: param0 ... param13 
            //to podstawienie zaczełoby używać tych samych wartości (na szczęście nie występuje to zbyt często)
            strBuilder = System.Text.RegularExpressions.Regex.Replace(strBuilder, param.ParameterName + "(?!\\w)",
              FormatParamValue(param));
          }
          return strBuilder;
        }
        else
        {
          //Stwórzmy wyrażenie do podstawienia...
          string[] cmdLines = a_dbCommand.CommandText.Split('?');
          // Text without '?' is returned unchanged. Example: 'A = ? AND B = ?' splits into three
          // pieces for two parameters, and each '?' gets the next value in order. A marker count
          // that differs from the parameter count throws, and the catch reports it.
          if (cmdLines.Length < 2) return a_dbCommand.CommandText;
          StringBuilder result = new StringBuilder();
          if (cmdLines.Length - 1 != a_dbCommand.Parameters.Count)
            throw new Exception(string.Format(Vision.DataAccess.Properties.Resources.IloscParametrowKomendy0Nie, 
              a_dbCommand.Parameters.Count, a_dbCommand.CommandText));
          for (int i = 0; i < Math.Min(cmdLines.Length, a_dbCommand.Parameters.Count); ++i)
          {
            result.Append(cmdLines[i]);
            IDataParameter dbParam = (IDataParameter)a_dbCommand.Parameters[i];
            result.Append(FormatParamValue(dbParam));
          }
          result.Append(cmdLines[cmdLines.Length - 1]);
          return result.ToString();
        }
      }
      catch (Exception ex)
      {
        return "(Parametric2Textual: " + ex.Message + "): " + a_dbCommand.CommandText;
      }
    }

    private static string FormatParamValue(IDataParameter a_dataParameter)
    {
      // A null parameter or value prints as '!null!'. String-like, binary, XML, GUID and offset
      // types are quoted, and date and time types use the invariant formats yyyy-MM-dd
      // HH:mm:ss.fff, yyyy-MM-dd or HH:mm:ss. DBNull is checked only for the remaining types and
      // prints as (NULL); anything else uses invariant ToString.
      if (a_dataParameter == null || a_dataParameter.Value == null)
        return "!null!";
      object itemValue = a_dataParameter.Value;
      if (a_dataParameter.DbType == DbType.String ||
        a_dataParameter.DbType == DbType.StringFixedLength || a_dataParameter.DbType == DbType.AnsiString ||
        a_dataParameter.DbType == DbType.AnsiStringFixedLength ||
        a_dataParameter.DbType == DbType.Binary || a_dataParameter.DbType == DbType.Xml ||
        a_dataParameter.DbType == DbType.Guid || a_dataParameter.DbType == DbType.DateTimeOffset)
        return "'" + System.Convert.ToString(itemValue, System.Globalization.CultureInfo.InvariantCulture) + "'";
      else if (a_dataParameter.DbType == DbType.DateTime || a_dataParameter.DbType == DbType.DateTime2)
        return "'" + ((DateTime)itemValue).ToString("yyyy-MM-dd HH:mm:ss.fff", System.Globalization.CultureInfo.InvariantCulture) + "'";
      else if (a_dataParameter.DbType == DbType.Date)
        return "'" + ((DateTime)itemValue).ToString("yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture) + "'";
      else if (a_dataParameter.DbType == DbType.Time)
        return "'" + ((DateTime)itemValue).ToString("HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture) + "'";
      else if (itemValue is DBNull)
        return "(NULL)";
      else
        return System.Convert.ToString(itemValue, System.Globalization.CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// Halves a name longer than 30 characters by replacing each pair of characters with the
    /// character whose code is their integer average; an odd last character is copied. Example:
    /// 'AC' gives (65+67)/2 = 66, which is 'B'. A 31-character name becomes 16 characters.
    /// </summary>
    public static string ReduceLongFieldName(string a_strFieldName)
    {
      if (a_strFieldName == null)
        throw new ArgumentNullException();

      if (a_strFieldName.Length <= MAXIMUM_FIELD_NAME)
        return a_strFieldName;

      StringBuilder sb = new StringBuilder();

      for (int i = 0; i < a_strFieldName.Length; i = i + 2)
      {
        if (i + 1 < a_strFieldName.Length)
        {
          char chToAppend = Convert.ToChar((a_strFieldName[i] + a_strFieldName[i + 1]) / 2);
          // A non-alphanumeric average is shifted up by 17 (code - 48 + 65), and so is a digit in
          // first position, which keeps the result from starting with a digit. Example: 'A' and a
          // space average to 48, '0'; at the start it becomes 'A', elsewhere it stays '0'.
          if ((Char.IsLetterOrDigit(chToAppend)) && ((i != 0) || (!Char.IsDigit(chToAppend))))
            sb.Append(chToAppend);
          else
            sb.Append((Convert.ToChar(chToAppend - 48 + 65)));
        }
        else
          sb.Append(a_strFieldName[i]);
      }

      return sb.ToString();
    }

    /// <summary>
    /// Keeps names under 30 characters. Otherwise only the part after the last space is reduced,
    /// and only when it is longer than 30. Next, a 'table.field' name is kept if its field part is
    /// under 30. Anything else is reduced whole, table prefix included.
    /// </summary>
    public static string ReduceFiledNameInteligent(string a_strField)
    {
      Exceptions.ThrowIfNullOrEmpty(a_strField, "a_strField");

      if (a_strField.Length < SqlFormatter.MAXIMUM_FIELD_NAME)
        return a_strField;

      int nIdx;
      // Szukam ostatniej spacji (np. alias pola) - skracana jest tylko część za nią
      nIdx = a_strField.LastIndexOf(' ');
      // Example: "S.FIRSTNAME + ' ' + S.LASTNAME AS FULLNAME" is over 30 characters, but the part
      // after its last space, FULLNAME, is short, so it is returned unchanged.
      if (nIdx > 0)
      {
        if (a_strField.Length - nIdx - 1 <= SqlFormatter.MAXIMUM_FIELD_NAME)
          return a_strField;

        return
          a_strField.Substring(0, nIdx + 1) + SqlFormatter.ReduceLongFieldName(a_strField.Substring(nIdx + 1));
      }
      // Szukam tekście "nazwaTabeli.nazwaPola" - pierwsza cześć może być dłuższa
      nIdx = a_strField.LastIndexOf('.');
      if ((nIdx > 0) && (a_strField.Substring(nIdx + 1).Length < SqlFormatter.MAXIMUM_FIELD_NAME))
        return a_strField;

      return SqlFormatter.ReduceLongFieldName(a_strField);
    }
    #endregion

    #region data source specific Methods

    public static string GetParamName(ClientParams.DataSourceTypes a_SourceType, string strColName, int nIdx, out string a_strParamName)
    {

      switch (a_SourceType)
      {
        case ClientParams.DataSourceTypes.SqlServer:
        case ClientParams.DataSourceTypes.SqlServer2000:
        case ClientParams.DataSourceTypes.SqlServer2005:
        case ClientParams.DataSourceTypes.SqlServer2008:
          a_strParamName = String.Format("@param{0}", nIdx);
          return a_strParamName;

        case ClientParams.DataSourceTypes.OleDbDb2:
        case ClientParams.DataSourceTypes.Odbc:
        case ClientParams.DataSourceTypes.IbmDb2v8:
          a_strParamName = strColName;
          return "?";

        case ClientParams.DataSourceTypes.Oracle:
        case ClientParams.DataSourceTypes.OracleManaged:
          a_strParamName = String.Format(":param{0}", nIdx);
          return a_strParamName;

        case ClientParams.DataSourceTypes.Firebird:
          a_strParamName = String.Format("@p{0}", nIdx);
          return a_strParamName;

        default:
          throw new Exception(Resources.NieobslugiwanyTypBazyDanych + a_SourceType.ToString());
      }
    }
    #endregion
  }
}



/* SCHEMAORDER - jak używać
 - przykładowo:
 Mamy 
 SELECT S.ID, S.FIRSTNAME + ' ' + S.LASTNAME AS FULLNAME, 
       P.NAME AS POSITIONTYPE, AD.CITY, GR.GROUPKINDID, GR.SPECIALID
	FROM TEMP_CODING C WITH (NOLOCK)
						LEFT JOIN EMPLOYEE S  WITH (NOLOCK) ON ( C.EMPLOYEEID = S.ID )
						LEFT JOIN POSITION P  WITH (NOLOCK) ON ( S.POSITIONTYPEID = P.ID )
						LEFT JOIN ADDRESS AD  WITH (NOLOCK) ON ( S.RESIDENCE = AD.ID )
						LEFT JOIN CONTRACT COO  WITH (NOLOCK) ON ( S.ID = COO.EMPLOYEEID )
						LEFT JOIN COSTCENTER CO  WITH (NOLOCK) ON ( COO.COSTCENTERID = CO.ID )
						LEFT JOIN GROUPPERMISSION GR  WITH (NOLOCK) ON ( CO.ID = GR.COSTCENTERID ) 

    Zatem odpowiadające użycie SCHEMAORDER to: (co przynosi mniejszy overhead i przyspiesza czytanie
     odpowiedzi z bazy danych

     AddField("ID");
     AddField("FULLNAME");
     AddField("POSITIONTYPE");
     AddField("CITY");
     AddField("GROUPKINDID");
     AddField("SPECIALID");

     Tak się nie wyświetli:
     AddField("FULLNAME");
     AddField("POSITIONTYPE");
     AddField("CITY");
     AddField("GROUPKINDID");
     AddField("SPECIALID");
     AddField("ID");
*/
