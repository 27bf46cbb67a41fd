using System;
using System.Collections;
using Vision;

namespace Vision.DataAccess
{
	/// <summary>
	/// Summary description for SchemaModel.
	/// </summary>
	public class SchemaModel
	{
		/// <summary>
		/// operatory wykorzystywane do generowania warunków zapytań,
		/// </summary>
		public enum OPERATOR
		{
			/// <summary>
			/// operator wyrażający "="
			/// </summary>
			EQUAL,
			/// <summary>
			/// operator wyrażający "&lt;&gt;"
			/// </summary>
			NOT_EQUAL,
			/// <summary>
			/// operator wyrażający "&lt;"
			/// </summary>
			LESS,
			/// <summary>
			/// operator wyrażający "&lt;="
			/// </summary>
			LESS_EQUAL,
			/// <summary>
			/// operator wyrażający "&gt;"
			/// </summary>
			GREATER,
			/// <summary>
			/// operator wyrażający "&gt;="
			/// </summary>
			GREATER_EQUAL,
			/// <summary>
			/// operator wyrażający LIKE
			/// </summary>
			LIKE,
			/// <summary>
			/// operator wyrażający NOT LIKE
			/// </summary>
			NOT_LIKE,
			/// <summary>
			/// operator wyrażający IN
			/// </summary>
			IN,
			/// <summary>
			/// operator wyrażający NOT IN
			/// </summary>
			NOT_IN,

			/// <summary>
			/// operator wyrażający przecięcie elementów binarnych
			/// </summary>
			BV_INTERSECT,
			/// <summary>
			/// operator wyrażający brak przecięcia elementów binarnych
			/// </summary>
			BV_NOT_INTERSECT,
			BV_DATA_IN_SET,
			BV_DATA_NOT_IN_SET,
			BV_VALUE_IN_SET,
			BV_VALUE_NOT_IN_SET,

            /// <summary>
            /// operator IN ("A, B, C"), gdzie "A, B, C" jest podwyrażeniem - <code>Restrict(m_oField, SchemaModel.OPERATOR.IN_SQL, "\nselect dx.dx_dtd_id from sci.dx dx left join sci.wynik_dwu dw on dw.wyd_id = dx.wyd_id\nwhere (dw.wyw_id = "+wyw_id+")")</code>
            /// </summary>
            IN_SQL,
            /// <summary>
            /// operator NOT IN ("A, B, C"), gdzie "A, B, C" jest podwyrażeniem - <code>Restrict(m_oField, SchemaModel.OPERATOR.NOT_IN_SQL, "\nselect dx.dx_dtd_id from sci.dx dx left join sci.wynik_dwu dw on dw.wyd_id = dx.wyd_id\nwhere (dw.wyw_id = "+wyw_id+")")</code>
            /// </summary>
            NOT_IN_SQL,

			/// <summary>
			/// operator wyrażający LIKE case insensitive
			/// </summary>
			LIKE_CI,
			/// <summary>
			/// operator wyrażający NOT LIKE case insensitive
			/// </summary>
			NOT_LIKE_CI,
		}
		/// <summary>
		/// Klasa pomocniczo wykorzystywana do tworzenia ograniczeń na powiązaniach.
		/// Najczęściej potrzebne wtedy gdy z dwóch tabel pośrednich otrzymujemy
		/// szukane powiązanie.
		/// </summary>
		public class Condition
		{
			/// <summary>
			/// Field the condition applies to; its Name is prefixed with m_strTableAlias when an
			/// alias is set.
			/// </summary>
			public VDBField m_dbField;
			public OPERATOR m_eOperator;
			public object m_oValue;
			/// <summary>
			/// Cleared when the condition is placed inside a CondRelation, so it is emitted only
			/// through that relation and not also as a standalone WHERE term.
			/// </summary>
			public bool m_bGenerate;
			/// <summary>
			/// Assigned by FillSqlFormatterWithSchema just before PrepareWhere is called, so it
			/// reflects the schema level the condition was last filled from.
			/// </summary>
			public string m_strTableAlias;
			/// <summary>
			/// Tworzy zdefiniowanie warunku wynikającego z operatora i wartości
			/// </summary>
			/// <param name="a_dbField">pole, którego dotyczy warunek</param>
			/// <param name="a_eOperator">operator porównania</param>
			/// <param name="a_oValue">wartość reprezentująca operator porównania</param>
			public Condition (VDBField a_dbField, OPERATOR a_eOperator, object a_oValue )
			{
				m_dbField = a_dbField;
				m_eOperator = a_eOperator;
				m_oValue = a_oValue;
				m_bGenerate = true;
			}
			public void PrepareWhere (SqlFormatter a_oFormatter)
			{
				if (a_oFormatter == null)	throw new ArgumentNullException ();
				// Without an alias the bare field name is used, which can be ambiguous once joins
				// are added.
				string strFieldName = (!su.isempty.IsEmpty(m_strTableAlias))? 
					String.Format("{0}.{1}",m_strTableAlias, m_dbField.Name) : m_dbField.Name;
				switch (m_eOperator)
				{
					// An ArrayList value is passed as a list so the formatter can emit one entry
					// per element; any other value goes through the single-object overload.
					case OPERATOR.IN:
						if (m_oValue is ArrayList) 
							a_oFormatter.AddWhere (strFieldName, OP_TYPE.IN, (ArrayList)m_oValue);
						else a_oFormatter.AddWhere (strFieldName, OP_TYPE.IN, m_oValue);
						break;
					case OPERATOR.NOT_IN:
						if (m_oValue is ArrayList) 
							a_oFormatter.AddWhere (strFieldName, OP_TYPE.NOT_IN, (ArrayList)m_oValue);
						else a_oFormatter.AddWhere (strFieldName, OP_TYPE.NOT_IN, m_oValue);
						break;
					default:
						// Operators not listed in ReturnOPTYPE fall back to EQUAL there, so a new
						// OPERATOR member must also be added to that switch.
						a_oFormatter.AddWhere (strFieldName, ReturnOPTYPE (m_eOperator), m_oValue);
						break;
				}
			}
			
			/// <summary>
			/// An empty value turns = into IS and &lt;&gt; into IS NOT, so a null compares as "IS
			/// NULL"; every other operator ignores the flag. Operators with no SQL text here, such
			/// as IN or the BV_ ones, give an empty string.
			/// </summary>
			protected string GetOperatorSQL ( OPERATOR a_eOperator, bool a_bIsEmpty )
			{
				switch (a_eOperator)
				{
					case SchemaModel.OPERATOR.EQUAL:
						if (!a_bIsEmpty) return "=";
						return "IS";
					case SchemaModel.OPERATOR.NOT_EQUAL:
						if (!a_bIsEmpty) return "<>";
						return "IS NOT";
					case SchemaModel.OPERATOR.GREATER:
						return ">";
					case SchemaModel.OPERATOR.GREATER_EQUAL:
						return ">=";
					case SchemaModel.OPERATOR.LESS:
						return "<";
					case SchemaModel.OPERATOR.LESS_EQUAL:
						return "<=";
					case SchemaModel.OPERATOR.LIKE:
                    case SchemaModel.OPERATOR.LIKE_CI:
						return "LIKE";
					case SchemaModel.OPERATOR.NOT_LIKE:
                    case SchemaModel.OPERATOR.NOT_LIKE_CI:
						return "NOT LIKE";
					default:
						return string.Empty;
				}
			}

			/// <summary>
			/// Builds a condition object for use inside an AND/OR tree; the alias rule matches
			/// PrepareWhere.
			/// </summary>
			public SqlCondition ReturnSqlCondition()
			{
				string strFieldName = (!su.isempty.IsEmpty(m_strTableAlias))? 
					String.Format("{0}.{1}",m_strTableAlias, m_dbField.Name) : m_dbField.Name;
				if (m_oValue is ArrayList) 
					return new SqlCondition (strFieldName, (ArrayList)m_oValue, ReturnOPTYPE (m_eOperator));
				else return new SqlCondition (strFieldName, m_oValue, ReturnOPTYPE (m_eOperator));
			}

			private OP_TYPE ReturnOPTYPE(OPERATOR a_eOperator)
			{
				switch (a_eOperator)
				{
					case SchemaModel.OPERATOR.EQUAL:
						return OP_TYPE.EQUAL;
					case SchemaModel.OPERATOR.NOT_EQUAL:
						return OP_TYPE.NOT_EQUAL;
					case SchemaModel.OPERATOR.GREATER:
						return OP_TYPE.GREATER;
					case SchemaModel.OPERATOR.GREATER_EQUAL:
						return OP_TYPE.GREATER_OR_EQUAL;
					case SchemaModel.OPERATOR.LESS:
						return OP_TYPE.LESS;
					case SchemaModel.OPERATOR.LESS_EQUAL:
						return OP_TYPE.LESS_OR_EQUAL;
					case SchemaModel.OPERATOR.LIKE:
						return OP_TYPE.LIKE;
                    case SchemaModel.OPERATOR.LIKE_CI:
                        return OP_TYPE.LIKE_CI;
                    case OPERATOR.NOT_LIKE_CI:
                        return OP_TYPE.NOT_LIKE_CI;
					case SchemaModel.OPERATOR.NOT_LIKE:
						return OP_TYPE.NOT_LIKE;
					case SchemaModel.OPERATOR.IN:
						return OP_TYPE.IN;
					case SchemaModel.OPERATOR.NOT_IN:
						return OP_TYPE.NOT_IN;
                    case OPERATOR.IN_SQL:
                        return OP_TYPE.IN_SQL;
                    case OPERATOR.NOT_IN_SQL:
                        return OP_TYPE.NOT_IN_SQL;
					case SchemaModel.OPERATOR.BV_DATA_IN_SET:
						return OP_TYPE.BV_DATA_IN_SET;
					case SchemaModel.OPERATOR.BV_DATA_NOT_IN_SET:
						return OP_TYPE.BV_DATA_NOT_IN_SET;
					case SchemaModel.OPERATOR.BV_INTERSECT:
						return OP_TYPE.BV_INTERSECT;
					case SchemaModel.OPERATOR.BV_NOT_INTERSECT:
						return OP_TYPE.BV_NOT_INTERSECT;
					case SchemaModel.OPERATOR.BV_VALUE_IN_SET:
						return OP_TYPE.BV_VALUE_IN_SET;
					case SchemaModel.OPERATOR.BV_VALUE_NOT_IN_SET:
						return OP_TYPE.BV_VALUE_NOT_IN_SET;
					// Any unmapped operator silently becomes EQUAL rather than failing.
					default:
						return OP_TYPE.EQUAL;
				}
			}
		}


		/// <summary>
		/// Tree of conditions joined by AND or OR. Elements are Condition or nested CondRelation;
		/// any other type makes GetSqlRelType throw an InvalidCastException.
		/// </summary>
		public class CondRelation
		{
			public enum CONDRELTYPE
			{
				AND,
				OR,
			}
			public CONDRELTYPE m_eRelType;
			public object[] m_oCond;
			protected CondRelation ( CONDRELTYPE a_eRelType, params object[] a_oCond )
			{
				// Fewer than two elements is rejected, so GetSqlRelType always has at least one
				// pair to fold and never returns null from an empty loop.
				if (a_oCond == null || a_oCond.Length < 2)
					throw new ArgumentException("Do zawiązania relacji wymagane są przynajmniej dwa warunki", "a_oCond");
				this.m_oCond = a_oCond;
				this.m_eRelType = a_eRelType;
			}

			/// <summary>
			/// Folds the elements left to right: for (a, b, c) the result is rel(rel(a, b), c).
			/// </summary>
			public SqlRelType GetSqlRelType()
			{
				SqlRelType retVal = null;
				object mem = (m_oCond[0] is CondRelation)?
					(object)((CondRelation)m_oCond[0]).GetSqlRelType():
					(object)((Condition)m_oCond[0]).ReturnSqlCondition();
				for (int i = 1; i < m_oCond.Length; i++)
				{
					object obr = (m_oCond[i] is CondRelation)?
						(object)((CondRelation)m_oCond[i]).GetSqlRelType():
						(object)((Condition)m_oCond[i]).ReturnSqlCondition();
					retVal = GetSqlRelType (mem,obr);
					mem = retVal;
				}
				return retVal;
			}
			/// <summary>
			/// The base class has no operator and returns null; only the And/Or subclasses produce
			/// a relation.
			/// </summary>
			public virtual SqlRelType GetSqlRelType(object a_objLeft, object a_objRight)
			{
				System.Diagnostics.Trace.WriteLine ("CondRelation");
				return null;
			}
		}

		public class CondRelationAnd : CondRelation
		{
			public CondRelationAnd( params object[] a_oCond ) : base (CondRelation.CONDRELTYPE.AND, a_oCond) {}
			public override SqlRelType GetSqlRelType(object a_objLeft, object a_objRight)
			{
				return new SqlAND (a_objLeft, a_objRight);
			}
		}
		public class CondRelationOr : CondRelation
		{
			public CondRelationOr( params object[] a_oCond ) : base (CondRelation.CONDRELTYPE.OR, a_oCond) {}
			public override SqlRelType GetSqlRelType(object a_objLeft, object a_objRight)
			{
				return new SqlOR (a_objLeft, a_objRight);
			}
		}
		ArrayList	m_arlFields;
		ArrayList	m_arlRestricts;
		ArrayList	m_arlOrder;
		ArrayList	m_arlCondRel;
		Hashtable	m_hstSubSchema;
		Hashtable	m_hstSubSchemaJoinType;
		VDBTable	m_dbTable;
		bool		m_bFillingSchemaStart;
		FillFormatterMode m_enFillMode;

		/// <summary>
		/// Konstruktor od razu przypisuje nazwę tablic, na której będzie wykonywane
		/// zapytanie
		/// </summary>
		/// <param name="a_dtTable">tablica</param>
		public SchemaModel ( VDBTable a_dtTable )
		{
			if (a_dtTable == null) throw new ArgumentNullException();
			m_dbTable = a_dtTable;
			// The path is cleared so a leftover relation path on the table does not route the next
			// AddField/Restrict into a subschema.
			m_dbTable.RelPath = null;
		}

		ArrayList Fields 
		{
			get 
			{
				if (m_arlFields == null) m_arlFields = new ArrayList();
				return m_arlFields;
			}
		}
		ArrayList Order 
		{
			get 
			{
				if (m_arlOrder == null) m_arlOrder = new ArrayList();
				return m_arlOrder;
			}
		}
		ArrayList CondRel 
		{
			get 
			{
				if (m_arlCondRel == null) m_arlCondRel = new ArrayList();
				return m_arlCondRel;
			}
		}
		public ArrayList Restricts
		{
			get 
			{
				if (m_arlRestricts == null) m_arlRestricts = new ArrayList();
				return m_arlRestricts;
			}
		}
		Hashtable SubSchema
		{
			get 
			{
				// Both tables are created together; GetSchema(ArrayList) writes to
				// m_hstSubSchemaJoinType after touching SubSchema and relies on this.
				if (m_hstSubSchema == null) 
				{
					m_hstSubSchema = new Hashtable();
					m_hstSubSchemaJoinType = new Hashtable();
				}
				return m_hstSubSchema;
			}
		}

		/// <summary>
		/// Tablica, do której tworzony jest model
		/// podczas tworzenia modelu schematu należy korzystać z referencji do tego schematu
		/// aby zapisać do niej interesujące nas pole
		/// używa się do tego metody GetTable
		/// </summary>
		public VDBTable DBTable
		{
			get 
			{
				return m_dbTable;
			}
		}

		/// <summary>
		/// metoda sprawdza czy schemat ma w definicji wynik snycalny
		/// wynik sprawdzenia jest true jeżeli zdefinicja (?) modelu zawiera
		/// jakiekolwiek ograniczenie na klumnach zwracanych przez select
		/// </summary>
		/// <returns>jeżeli zwraca true to w select w klauzuli kolumn
		/// 		zostanie wygenerowane konkretne pole, inaczej
		///			jeżeli nic nie ma w definicji zwracany jest wynik *, co zwraca
		/// 		wszystkie pola</returns>
		public bool AnyFieldInSchema {
			get 
			{
				// Counts only this level's fields; fields added to subschemas do not count.
				return (m_arlFields != null && m_arlFields.Count >0);
			}
		}

		/// <summary>
		/// metoda dodaje pole do schematu. Jeżeli nie ma w definicji schematu żadnych pól, czy też relacji
		/// do innych tablic, to w konsekwncji zostanie wygnerowany select * from ... co zwróci wszystkie pola.
		/// Dodanie przynajmniej jednego pola spowoduje zwrócenie tylko tych pól (jeżęli ich jest więcej, można
		/// je dodawać więcej niż raz).
		/// </summary>
		/// <param name="a_vfSelectField">pole do dodania</param>
		public void AddField ( VDBField a_vfSelectField )
		{
			if (a_vfSelectField == null) 
				throw new ArgumentNullException ();
            // The field's table RelPath picks, and creates if needed, the subschema the field is
            // stored in. RelPath is then reset so the next use of the same table starts at the
            // root.
            var subschema = this.GetSchema(a_vfSelectField.SrcTable.RelPath);
            subschema.Fields.Add(a_vfSelectField);
			a_vfSelectField.SrcTable.RelPath = null;
		}

		/// <summary>
		/// metoda dodaje pole do schematu. Jeżeli nie ma w definicji schematu żadnych pól, czy też relacji
		/// do innych tablic, to w konsekwncji zostanie wygnerowany select * from ... co zwróci wszystkie pola.
		/// Dodanie przynajmniej jednego pola spowoduje zwrócenie tylko tych pól (jeżęli ich jest więcej, można
		/// je dodawać więcej niż raz).
		/// </summary>
		/// <param name="a_vfSelectFields">pola do dodania</param>
		public void AddField ( params VDBField [] a_vfSelectFields )
		{
			if (a_vfSelectFields == null || a_vfSelectFields.Length == 0) 
				return;
            // All fields go to the subschema of the first field's path, so every field in one call
            // must come from the same relation path.
            this.GetSchema(a_vfSelectFields[0].SrcTable.RelPath).Fields.AddRange(a_vfSelectFields);
            // Only the first field's table path is reset; tables of later fields keep theirs.
            a_vfSelectFields[0].SrcTable.RelPath = null;
		}

		/// <summary>
		/// metoda dodaje pole do schematu. Jeżeli nie ma w definicji schematu żadnych pól, czy też relacji
		/// do innych tablic, to w konsekwncji zostanie wygnerowany select * from ... co zwróci wszystkie pola.
		/// Dodanie przynajmniej jednego pola spowoduje zwrócenie tylko tych pól (jeżęli ich jest więcej, można
		/// je dodawać więcej niż raz).
		/// </summary>
		/// <param name="a_vfSelectField">pole do dodania</param>
		/// <param name="a_strAlias">alias pola</param>
		public void AddField ( VDBField a_vfSelectField, string a_strAlias)
		{
			// The first argument of ArgumentNullException is the parameter name, so the alias
			// value itself is what gets passed here.
			if (a_strAlias == null || a_strAlias == string.Empty) 
				throw new ArgumentNullException (a_strAlias, Vision.DataAccess.Properties.Resources.AliasPolaNieMozeBycPusty);
			if (a_vfSelectField == null) throw new ArgumentNullException ();
            var subschema = this.GetSchema(a_vfSelectField.SrcTable.RelPath);
            // Stored as DictionaryEntry(field, alias); the fill code tells aliased fields apart
            // from plain ones by this type.
            subschema.Fields.Add(new DictionaryEntry(a_vfSelectField,a_strAlias));
			a_vfSelectField.SrcTable.RelPath = null;
		}

		/// <summary>
		/// metoda dodaje pole do listy sortowania. Sortowania odbywa się na pierwszym 
		/// schemacie, to znaczy, że nie można (niestety) dokonać sortowania pól aliasowych.
		/// Jeżeli Sortwania chcemy dokonać na tabeli z podschematu, wtedy należy zdefiniować
		/// pola w tej chwili dostępne metodą <code>SchemaModel.GetSchema( string )</code>, które
		/// zwraca definicję podschematu, na którym byśmy chcieli wykonać sortowanie, i już
		/// w tak wykonanym obiekcie dodać pole do listy sortowania.
		/// </summary>
		/// <param name="a_vfOrderField">pole do sortowania</param>
		public void AddOrderBy ( VDBField a_vfOrderField ) 
		{
			AddOrderBy (a_vfOrderField, true);
		}
		/// <summary>
		/// metoda dodaje pole do listy sortowania. Sortowania odbywa się na pierwszym 
		/// schemacie, to znaczy, że nie można (niestety) dokonać sortowania pól aliasowych.
		/// Jeżeli Sortwania chcemy dokonać na tabeli z podschematu, wtedy należy zdefiniować
		/// pola w tej chwili dostępne metodą <code>SchemaModel.GetSchema( string )</code>, które
		/// zwraca definicję podschematu, na którym byśmy chcieli wykonać sortowanie, i już
		/// w tak wykonanym obiekcie dodać pole do listy sortowania.
		/// </summary>
		/// <param name="a_vfOrderField">pole do sortowania</param>
		/// <param name="a_bSortOrder">flaga oznaczająca sposób sortowania true - ASC, false - DESC</param>
		public void AddOrderBy ( VDBField a_vfOrderField, bool a_bSortOrder ) 
		{
			if (a_vfOrderField == null) throw new ArgumentNullException ();
            var subschema = this.GetSchema(a_vfOrderField.SrcTable.RelPath);
            // The value stores the direction: true for ASC, false for DESC.
            subschema.Order.Add(new DictionaryEntry(a_vfOrderField,a_bSortOrder));
			a_vfOrderField.SrcTable.RelPath = null;
		}

		/// <summary>
		/// Metoda dodaje pole po którym ma zostać posotrowane zapytanie.
		/// Konieczne jest podanie aliasu ponieważ nie możemy się posłużyć polem na którym
		/// by dokonywane było sortowanie. Używana wtedy gdy chcemy by jedno pole występowało
		/// w sortowaniu dwa razy (ze względu na róźny kierunek sortowania).
		/// W takim wypadku należy doać dwa aliasy do tego pola.
		/// <code>
		/// mSch.AddField (last, "last_desc"); // last_desc jest sortowane descending
		/// mSch.AddField (last, "last_asc");  // last_asc jest sortowane ascending.
		/// mSch.AddOrderBy ("last_desc", false);
		/// mSch.AddOrderBy ("last_asc", true);
		/// </code>
		/// <see cref="AddOrderBy(VDBField,bool)"/>
		/// </summary>
		/// <param name="a_strSortFieldAlias"></param>
		public void AddOrderBy ( string a_strSortFieldAlias ) 
		{
			AddOrderBy (a_strSortFieldAlias, true);
		}
		/// <summary>
		/// Metoda dodaje pole po którym ma zostać posotrowane zapytanie.
		/// Konieczne jest podanie aliasu ponieważ nie możemy się posłużyć polem na którym
		/// by dokonywane było sortowanie. Używana wtedy gdy chcemy by jedno pole występowało
		/// w sortowaniu dwa razy (ze względu na róźny kierunek sortowania).
		/// W takim wypadku należy doać dwa aliasy do tego pola.
		/// <code>
		/// mSch.AddField (last, "last_desc"); // last_desc jest sortowane descending
		/// mSch.AddField (last, "last_asc");  // last_asc jest sortowane ascending.
		/// mSch.AddOrderBy ("last_desc", false);
		/// mSch.AddOrderBy ("last_asc", true);
		/// </code>
		/// </summary>
		/// <param name="a_strSortFieldAlias">alias pola po którym ma odbyć się sortowanie</param>
		public void AddOrderBy ( string a_strSortFieldAlias, bool a_bSortOrder ) 
		{
			// Alias ordering always goes to this schema's own list, never to a subschema, and the
			// alias is emitted unqualified.
			Order.Add (new DictionaryEntry (a_strSortFieldAlias, a_bSortOrder));
		}



		/// <summary>
		/// metoda służąca do definiowania ograniczeń na poziomie bieżącego schematu.
		/// ta metoda definiuje ograniczenia "=", to znaczy jeżeli wartość nie jest równa null
		/// to warunek zostanie skrócony ("FIELD IS NULL")
		/// </summary>
		/// <param name="a_vfRestrictField">pole do którego będzie przyłożony warunek</param>
		/// <param name="a_objValue">wartość ograniczenia</param>
		public Condition Restrict(VDBField a_vfRestrictField, object a_objValue) 
		{
			return this.Restrict (a_vfRestrictField, OPERATOR.EQUAL, a_objValue);
		}
		/// <summary>
		/// metoda służąca do definiowania ograniczeń na poziomie bieżącego schematu.
		/// ta metoda definiuje ograniczenia którym może towarzyszyć skrócenie warunku
		/// przy użyciu IS w przypadku operatorów równościowych (= oraz <>) jeżeli wartość
		/// jest równa nullowi. W pozostałych przypadkach używanych jest IS [NOT] NULL w przypadku 
		/// wystąpienia operatorów [NOT] LIKE
		/// </summary>
		/// <param name="a_vfRestrictField">pole do którego będzie przyłożony warunek</param>
		/// <param name="a_eOperator">operator porównwania</param>
		/// <param name="a_objValue">wartość ograniczenia</param>
		public Condition Restrict(VDBField a_vfRestrictField, OPERATOR a_eOperator, object a_objValue) 
		{
			if (a_vfRestrictField == null) throw new ArgumentNullException();
            // As with AddField, the table's RelPath decides which subschema receives the
            // condition.
            var subschema = this.GetSchema(a_vfRestrictField.SrcTable.RelPath);
            var condition = new Condition(a_vfRestrictField, a_eOperator, a_objValue);
            subschema.Restricts.Add(condition);
			a_vfRestrictField.SrcTable.RelPath = null;
			// The Condition is returned so it can be combined into a CondRelation or removed
			// later.
			return condition;
		}

		/// <summary>
		/// metoda pozwala na ograniczenie wyników w drodze relacji pomiędzy warunkami
		/// zdefiniowanymi polami
		/// </summary>
		/// <param name="a_oCondRel">relacja warunków</param>
		public void Restrict(CondRelation a_oCondRel)
		{
			// Contained conditions are marked first so they appear only once, inside the combined
			// relation.
			SetNotGenerate (a_oCondRel);
			CondRel.Add (a_oCondRel);
		}

		private void SetNotGenerate (CondRelation a_oCondRel)
		{
			if (a_oCondRel != null && a_oCondRel.m_oCond != null)
			{
				for (int i = 0; i < a_oCondRel.m_oCond.Length; i++)
				{
					if (a_oCondRel.m_oCond[i] is Condition) 
						((Condition)a_oCondRel.m_oCond[i]).m_bGenerate = false;
					else if (a_oCondRel.m_oCond[i] is CondRelation) 
						SetNotGenerate ((CondRelation)a_oCondRel.m_oCond[i]);
				}
			}
		}

		public void RemoveCondition (Condition a_oCond)
		{
			// m_arlRestricts is created lazily; the condition may also sit in a subschema.
			if (m_arlRestricts != null) m_arlRestricts.Remove (a_oCond);
			if (m_hstSubSchema != null)
				foreach (SchemaModel sub in m_hstSubSchema.Values) sub.RemoveCondition (a_oCond);
		}

		public bool FieldInSchema (string a_strFieldName)
		{ 
			// Aliased fields are stored as DictionaryEntry; their field is taken from the entry
			// key.
			if (m_arlFields != null)
			{
				foreach (object entry in m_arlFields)
				{ 
					VDBField field = (entry is DictionaryEntry)? (VDBField)((DictionaryEntry)entry).Key : (VDBField)entry;
					if (field.Name.CompareTo(a_strFieldName) == 0) return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Metoda zwraca model schematu powstający w drodze relacji. Jeżeli się
		/// relację powiąże z wykreowanym schematem (a<code>SchemaModel.GetSchema( strRelPath )</code>) to
		/// możemy zazyskać możliwość dostępu do pól obcej tablicy.
		/// </summary>
		/// <param name="a_strRelName">nazwa relacji przy pomocy opisanej w normalizować.cs regułami</param>
		public SchemaModel GetSchema (string a_strRelName)
		{
			if (m_hstSubSchema != null)
			{
				foreach (VDBRelation rel in m_hstSubSchema.Keys)
				{
					// The search is linear and ordinal, and the first relation with a matching
					// name wins.
					if (rel.Name.CompareTo (a_strRelName) == 0) return (SchemaModel)m_hstSubSchema[rel];
				}
			}
			return null;
		}

		/// <summary>
		/// Metoda zwraca model schematu powstający w drodze relacji. Jeżeli się
		/// relację powiąże z wykreowanym schematem (a<code>SchemaModel.GetSchema( strRelPath )</code>) to
		/// możemy zazyskać możliwość dostępu do pól obcej tablicy.
		/// </summary>
		/// <param name="a_dbRelation">relacja</param>
		public SchemaModel GetSchema (VDBRelation a_dbRelation)
		{
			if (m_hstSubSchema != null && m_hstSubSchema.ContainsKey (a_dbRelation))
				return (SchemaModel)m_hstSubSchema[a_dbRelation];
			return null;
		}

		public VDBRelation GetRelation (string a_strRelName)
		{
			if (m_hstSubSchema != null)
			{
				foreach (VDBRelation rel in m_hstSubSchema.Keys)
				{
					if (rel.Name.CompareTo (a_strRelName) == 0) return rel;
				}
			}
			return null;
		}

		/// <summary>
		/// metoda na podstawie modelu generuje wewnętrzną listę pól, warunków, relacji i wszelkich innych
		/// składowych zapytania. Wszystkie te dane zawarte są w obiekcie SqlFormater.
		/// </summary>
		/// <param name="a_oFormatter">obiekt wewnętrzny Formatera</param>
		public void FillSqlFormatter (SqlFormatter a_oFormatter)
		{
			FillSqlFormatter (a_oFormatter, false);
		}

		public void FillSqlFormatter (SqlFormatter a_oFormatter, bool a_bOneToOneRelation)
		{
			// Set before filling so the root schema's fields are emitted even when its table is
			// cached; it is cleared once a join is added.
			m_bFillingSchemaStart = true;
			if (a_oFormatter != null)
			{
				a_oFormatter.AddTable (m_dbTable.TableName);
				FillSqlFormatterWithSchema (a_oFormatter, this, String.Empty, a_bOneToOneRelation, true);
				if (m_arlCondRel != null)
				{
					foreach (CondRelation relation in m_arlCondRel)
					{
						// Each condition relation is ANDed to the rest of the WHERE clause, after
						// all model conditions and joins have been added.
						a_oFormatter.AddWhere (relation.GetSqlRelType(), SQL_RELTYPE.AND);
					}
				}
			}
		}

		private void FillSqlFormatterWithSchema (SqlFormatter a_oFormatter, 
			SchemaModel a_oModel, string a_strTableAlias, bool a_bOneToOneRelation, bool a_bIsOneToOne)
		{
			if (a_oModel != null)
			{
				// The root level uses the table name as its alias; joined levels use the join
				// alias built from the relation name.
				string strCurrAlias = (su.isempty.IsEmpty(a_strTableAlias))? a_oModel.m_dbTable.TableName:a_strTableAlias;
				bool bFillingSchemaStart = m_bFillingSchemaStart;
				if (a_oModel.m_arlRestricts != null)
				{
					foreach (Condition cond in a_oModel.m_arlRestricts)
					{
						cond.m_strTableAlias = strCurrAlias;
                        if (cond.m_bGenerate) 
                        {
                                    cond.PrepareWhere (a_oFormatter);
                        }
                    }
				}
				if (a_oModel.m_arlOrder != null)
				{
					foreach (DictionaryEntry de in a_oModel.m_arlOrder)
					{
                        if (de.Key is VDBField)
                            a_oFormatter.AddOrderBy(string.Format("{0}.{1}", a_oFormatter.FormatField(strCurrAlias), ((VDBField)de.Key).Name), (bool)de.Value);
                        else
                            a_oFormatter.AddOrderBy ((string)de.Key, (bool)de.Value);
					}
				}
				if (a_oModel.m_hstSubSchema != null)
				{
					foreach (VDBRelation rel in a_oModel.m_hstSubSchema.Keys)
					{ 
						// Stays one-to-one only while every relation along the path is one-to-one.
						bool oneToOne = rel.OneToOne && a_bIsOneToOne;
						SchemaModel subSchema = (SchemaModel)a_oModel.m_hstSubSchema[rel];
						// Cached tables are not joined. In one-to-one mode the source key is added
						// to the selected fields so rows can be matched later.
						if (subSchema.DBTable.IsCached && m_bUseCache) 
						{
							if (a_bOneToOneRelation && a_oModel.m_arlFields != null && !a_oModel.m_arlFields.Contains (rel.SrcField))
								a_oModel.AddField (rel.SrcField);
							continue;
						}
						if (!CheckForJoin (subSchema, a_bOneToOneRelation, oneToOne))
							continue;
						
						if (a_bOneToOneRelation && a_oModel.m_arlFields != null && !a_oModel.m_arlFields.Contains (rel.SrcField))
							a_oModel.AddField (rel.SrcField);
                        // The alias is the relation name with underscores and spaces removed, so
                        // two relations that differ only in those characters share one alias.
                        string strJoinTable = rel.Name.Replace("_", string.Empty).Replace(" ", string.Empty);
                        string strSrcJoinTable = (su.isempty.IsEmpty(a_strTableAlias))? 
							a_oFormatter.FormatField (a_oModel.m_dbTable.TableName) : a_strTableAlias;
						strSrcJoinTable = strSrcJoinTable + "."+rel.SrcField.Name;
						a_oFormatter.AddJoin (
							new SqlFormatter.Join (
							rel.DstField.SrcTable.TableName,
							strJoinTable,
							strSrcJoinTable,
							rel.DstField.Name,
							(SqlFormatter.JoinType)a_oModel.m_hstSubSchemaJoinType[rel]));

                        // From here on, nested cached tables are treated as cached and their
                        // fields are skipped.
                        m_bFillingSchemaStart = false;
                        FillSqlFormatterWithSchema (a_oFormatter, subSchema, strJoinTable, a_bOneToOneRelation, oneToOne);
					}
				}
				// In FieldValues mode only aliased entries are used, as name/value pairs; plain
				// fields are skipped.
				if (this.FillMode == FillFormatterMode.FieldValues)
				{
					if (a_oModel.m_arlFields != null)
					{
						foreach (object a_oEntry in a_oModel.m_arlFields)
						{
							if (a_oEntry is DictionaryEntry)
							{
								DictionaryEntry de = (DictionaryEntry)a_oEntry;
								string strName = ((VDBField)de.Key).Name;
								a_oFormatter.AddField (strName, de.Value);
							}
						}
					}
				}
				else if (!a_bOneToOneRelation || a_bOneToOneRelation && a_bIsOneToOne)
				{
					if (a_oModel.m_arlFields != null)
					{
						if (!a_oModel.DBTable.IsCached || !m_bUseCache || bFillingSchemaStart) 
						{
							foreach (object a_oEntry in a_oModel.m_arlFields)
							{
								if (a_oEntry is VDBField) 
								{
									VDBField f = (VDBField)a_oEntry;
									if (a_strTableAlias != string.Empty)
									{
										// Joined columns get an alias built from the table alias
										// and field name, reduced by ReduceLongFieldName.
										string strFieldReduced = SqlFormatter.ReduceLongFieldName (a_strTableAlias+f.Name);
										a_oFormatter.AddField (string.Format("{0}.{1} {2}", a_strTableAlias,f.Name,strFieldReduced));
									}
									else 
									{
										string strField = a_oFormatter.FormatField (a_oModel.m_dbTable.TableName)+"."+f.Name;
										// Root columns longer than 30 characters with their
										// qualifier get the bare field name as an alias, for
										// example "TABLE.FIELD" of 31 characters becomes
										// "TABLE.FIELD FIELD".
										if (strField.Length > 30) strField = strField + " "+ f.Name;
										a_oFormatter.AddField (strField);
									}
								}
								else 
								{
									DictionaryEntry de = (DictionaryEntry)a_oEntry;
									a_oFormatter.AddField 
										(string.Format ("{0}.{1} {2}",
										a_oFormatter.FormatField(strCurrAlias),
										((VDBField)de.Key).Name, // nazwa pola
										(string)de.Value)); // alias pola
								}
							}
						}
					}
				}
			}
		}
		/// <summary>
		/// A join is needed only when the subschema or a descendant selects fields (in one-to-one
		/// mode only along one-to-one paths) or restricts rows.
		/// </summary>
		protected bool CheckForJoin (SchemaModel a_oModel, bool a_bOneToOneRelation, bool a_bIsOneToOne)
		{
			if (a_oModel != null)
			{
				if (!a_bOneToOneRelation || a_bOneToOneRelation && a_bIsOneToOne)
				{
					if (a_oModel.m_arlFields != null && a_oModel.m_arlFields.Count > 0) return true;
				}
				if (a_oModel.m_arlRestricts != null && a_oModel.m_arlRestricts.Count > 0) return true;
				if (a_oModel.m_hstSubSchema != null)
				{
					foreach (VDBRelation rel in a_oModel.m_hstSubSchema.Keys)
					{ 
						bool oneToOne = rel.OneToOne && a_bIsOneToOne;
						if (CheckForJoin ((SchemaModel)a_oModel.m_hstSubSchema[rel], a_bOneToOneRelation, oneToOne))
							return true;
					}
				}
			}
			return false;
		}

		public static void SetIsCached (VDBTable a_table)
		{
			if (a_table == null) throw new ArgumentNullException ();
			a_table.IsCached = true;
		}

		/// <summary>
		/// Walks the path of (relation, join type) entries and creates any missing subschemas along
		/// it. The join type of the first entry that creates a subschema is kept, so later paths
		/// cannot change it.
		/// </summary>
		private SchemaModel GetSchema (ArrayList a_arlRelPath)
		{
			SchemaModel subSchema = this;
			if (a_arlRelPath != null)
			{
				foreach (DictionaryEntry de in a_arlRelPath)
				{
					VDBRelation rel = (VDBRelation)de.Key;
					if (!subSchema.SubSchema.ContainsKey (rel))
					{
						subSchema.m_hstSubSchema[rel] = new SchemaModel (rel.DstField.SrcTable);
						subSchema.m_hstSubSchemaJoinType[rel] = de.Value;
					}
					subSchema = (SchemaModel)subSchema.m_hstSubSchema[rel];
				}
			}
			return subSchema;
		}

		private bool m_bUseCache = true;
        /// <summary>
        /// Gets / sets value indicating whether to use cached data
        /// </summary>
		public bool UseCache
		{
			get { return m_bUseCache; }
			set { m_bUseCache = value; }
        }
        /// <summary>
        /// Gets / sets fill formatter mode
        /// </summary>
        public FillFormatterMode FillMode
		{
			get { return m_enFillMode; }
			set { m_enFillMode = value; }
		}
	}
}
