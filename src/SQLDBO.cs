/*
 * Builds the text of SQL filter conditions from a tree of objects. SqlCondition turns one field,
 * operator and value list, or one subquery, into a comparison string. It relies on a SqlFormatter
 * that is passed in at render time: the formatter formats fields and values, can turn values into
 * parameters, and supplies the database-specific form of operators not handled here. SqlRelType,
 * through its SqlAND and SqlOR subclasses, holds child conditions that may be raw strings,
 * SqlCondition objects or nested SqlRelType nodes. It renders each child recursively and joins the
 * non-empty results with its connective.
 */
namespace Vision.DataAccess
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Text;

	/// <summary>
	/// One comparison, either a field with one or more values or a subquery used whole; the
	/// constructor chosen decides which.
	/// </summary>
	public class SqlCondition
	{
		internal object m_oField;
		internal OP_TYPE m_OpType;
		internal ArrayList m_arlValues;
		protected SqlFormatter m_formatter;
		internal DbType? m_dbType;
		/// <summary>
		/// When set, GetRelation renders only this subquery and ignores the field and the values.
		/// </summary>
		internal string m_subQuery;
		/// <summary>
		/// Cache filled on the first call to GetLastRelationFieldName; GetRelation neither reads
		/// nor writes it.
		/// </summary>
		private string m_relation;
		/// <summary>
		/// GetRelation sets this to the rendered first value (a literal or a parameter name), not
		/// to the field; it is empty when there are no values.
		/// </summary>
		internal string FieldName;
		public SqlCondition(object a_oField, object a_oValue, OP_TYPE a_OpType)
		{
			this.m_oField = a_oField;
			this.m_arlValues = new ArrayList();
			this.m_arlValues.Add(a_oValue);
			this.m_OpType = a_OpType;
		}
		public SqlCondition(object a_oField, object a_oValue, DbType? a_dbType, OP_TYPE a_OpType)
		{
			this.m_oField = a_oField;
			this.m_arlValues = new ArrayList();
			this.m_arlValues.Add(a_oValue);
			this.m_dbType = a_dbType;
			this.m_OpType = a_OpType;
		}
		/// <summary>
		/// Keeps the caller's list object itself, so later changes to that list show up when the
		/// condition is rendered.
		/// </summary>
		public SqlCondition(object a_oField, ArrayList a_arlValues, OP_TYPE a_OpType)
		{
			this.m_oField = a_oField;
			this.m_arlValues = a_arlValues;
			this.m_OpType = a_OpType;
		}
		public SqlCondition(string a_subQuery, OP_TYPE a_OpType)
		{
			this.m_subQuery = a_subQuery;
			this.m_OpType = a_OpType;
		}
		/// <summary>
		/// Checking list emptiness first keeps the first element from being read on an empty list.
		/// With field A, a value the formatter treats as empty gives "A IS NULL"; otherwise the
		/// result is "A=" followed by the rendered value.
		/// </summary>
		protected string EQUAL_NOT_EQUAL(ArrayList a_arlValues, string a_strField, string a_strValue0, string a_strOp, string a_strNullOp, SqlFormatter a_sqlFormatter)
		{
			if (a_sqlFormatter == null)
			{
				throw new ArgumentNullException();
			}
			if ((su.isempty.IsEmpty(a_arlValues) || a_sqlFormatter.IsEmptyValue(this.m_arlValues[0])) || su.isempty.IsEmpty(a_strValue0))
			{
				return a_strField + " " + a_strNullOp + " NULL";
			}
			return a_strField + a_strOp + a_strValue0;
		}
		/// <summary>
		/// A single plain value gives a simple comparison such as "A=5" for IN. A single value that
		/// is itself a SqlFormatter keeps the list syntax. With several values the first uses the
		/// already rendered strValue0 and the rest are formatted inline, never as parameters;
		/// values rendering as 1, 2 and 3 give "A IN (1,2,3)".
		/// </summary>
		protected string IN_NOT_IN(ArrayList a_arlValues, string a_strField, string a_strValue0, string a_strSingleOp, string a_strMultiOp, SqlFormatter a_sqlFormatter)
		{
			if (a_arlValues == null)
			{
				throw new ArgumentNullException();
			}
			StringBuilder sb = new StringBuilder();
			if (a_arlValues.Count == 1)
			{
				if (a_arlValues[0] is SqlFormatter)
				{
					sb.AppendFormat("{0} {1} ({2})", a_strField, a_strMultiOp, a_strValue0);
				}
				else
				{
					sb.AppendFormat("{0}{1}{2}", a_strField, a_strSingleOp, a_strValue0);
				}
			}
			else
			{
				// The formatter is only needed when values beyond the first must be formatted.
				if (a_sqlFormatter == null)
				{
					throw new ArgumentNullException();
				}
				sb.AppendFormat("{0} {1} ({2}", a_strField, a_strMultiOp, a_strValue0);
				for (int i = 1; i < a_arlValues.Count; i++)
				{
					sb.AppendFormat(",{0}", a_sqlFormatter.FormatValue(a_arlValues[i]));
				}
				sb.Append(")");
			}
			return sb.ToString();
		}
		/// <summary>
		/// Renders once and then returns the cached text, even if a different formatter is passed
		/// on a later call.
		/// </summary>
		public string GetLastRelationFieldName(SqlFormatter a_sqlFormatter)
		{
			if (this.m_relation == null)
			{
				this.m_relation = this.GetRelation(a_sqlFormatter);
			}
			return this.m_relation;
		}
		/// <summary>
		/// Returns an empty string when the field is null or formats to empty text, so an enclosing
		/// SqlRelType drops the condition.
		/// </summary>
		public string GetRelation(SqlFormatter a_sqlFormatter)
		{
			if (a_sqlFormatter == null)
			{
				throw new ArgumentNullException();
			}
			if (this.m_subQuery != null)
			{
				switch (this.m_OpType)
				{
					case OP_TYPE.EXISTS:
						// Only EXISTS and NOT EXISTS are written here; every other operator on a
						// subquery goes to the formatter.
						return string.Format("EXISTS ({0})", m_subQuery);
					case OP_TYPE.NOT_EXISTS:
						return string.Format("NOT EXISTS ({0})", m_subQuery);
					default:
						return a_sqlFormatter.GetRelationDBSpecific(this.m_subQuery, this.m_OpType);
				}
			}
			if (su.isempty.IsNull(this.m_oField))
			{
				return string.Empty;
			}
			string strFieldName = a_sqlFormatter.FormatField(this.m_oField);
			if (su.isempty.IsEmpty(strFieldName))
			{
				return string.Empty;
			}
			bool bEmptyValue = su.isempty.IsEmpty(this.m_arlValues);
			if (bEmptyValue == true)
			{
				// With no values, range, LIKE and IN operators give the always-false "1=0", so
				// nothing matches. NOT_IN gives empty text, which SqlRelType skips, so the
				// restriction disappears. Other operators continue with an empty value.
				switch (this.m_OpType)
				{
					case OP_TYPE.LESS:
					case OP_TYPE.GREATER:
					case OP_TYPE.LESS_OR_EQUAL:
					case OP_TYPE.GREATER_OR_EQUAL:
					case OP_TYPE.IN:
					case OP_TYPE.LIKE:
					case OP_TYPE.NOT_LIKE:
					case OP_TYPE.LIKE_CI:
					case OP_TYPE.NOT_LIKE_CI:
						return "1=0";
					case OP_TYPE.NOT_IN:
						return "";
				}
			}
			string strValue0;
			if (bEmptyValue == false)
			{
				// Without parameters the first value becomes a literal. With parameters, the
				// IN-style operators still get a literal. Other operators get a parameter when the
				// value is not empty to the formatter or is a value type or string, and a literal
				// otherwise.
				if (a_sqlFormatter.UsingParameters == false)
				{
					strValue0 = a_sqlFormatter.FormatValue(this.m_arlValues[0]);
				}
				else
				{
					if (ParametricOpType == true)
					{
						if (a_sqlFormatter.IsEmptyValue(this.m_arlValues[0]) == false || (this.m_arlValues[0] is ValueType == true || this.m_arlValues[0] is string == true))
						{
							strValue0 = a_sqlFormatter.AddNewParameter(this.m_arlValues[0], this.m_dbType);
						}
						else
						{
							strValue0 = a_sqlFormatter.FormatValue(this.m_arlValues[0]);
						}
					}
					else
					{
						strValue0 = a_sqlFormatter.FormatValue(this.m_arlValues[0]);
					}
				}
			}
			else
			{
				strValue0 = String.Empty;
			}

			FieldName = strValue0;
			switch (this.m_OpType)
			{
				case OP_TYPE.EQUAL:
					return EQUAL_NOT_EQUAL(this.m_arlValues, strFieldName, strValue0, "=", "IS", a_sqlFormatter);
				case OP_TYPE.NOT_EQUAL:
					return EQUAL_NOT_EQUAL(this.m_arlValues, strFieldName, strValue0, "<>", "IS NOT", a_sqlFormatter);
				case OP_TYPE.IN:
					return IN_NOT_IN(this.m_arlValues, strFieldName, strValue0, "=", "IN", a_sqlFormatter);
				case OP_TYPE.NOT_IN:
					return IN_NOT_IN(this.m_arlValues, strFieldName, strValue0, "<>", "NOT IN", a_sqlFormatter);
				case OP_TYPE.IN_SQL:
					// The first value is inserted as raw SQL text, without formatting.
					return string.Format("{0} IN ({1})", strFieldName, this.m_arlValues[0]);
				case OP_TYPE.NOT_IN_SQL:
					return string.Format("{0} NOT IN ({1})", strFieldName, this.m_arlValues[0]);
				case OP_TYPE.GREATER:
					return strFieldName + ">" + strValue0;
				case OP_TYPE.LESS:
					return strFieldName + "<" + strValue0;
				case OP_TYPE.GREATER_OR_EQUAL:
					return strFieldName + ">=" + strValue0;
				case OP_TYPE.LESS_OR_EQUAL:
					return strFieldName + "<=" + strValue0;
				case OP_TYPE.LIKE:
					return strFieldName + " LIKE " + strValue0;
				case OP_TYPE.NOT_LIKE:
					return strFieldName + " NOT LIKE " + strValue0;
				// Bitwise set tests. DATA_IN_SET holds when every bit of the field is also in the
				// value, e.g. field 5 with value 7 gives 5 & 7 = 5. VALUE_IN_SET holds when every
				// bit of the value is in the field. INTERSECT holds when they share any bit.
				case OP_TYPE.BV_DATA_IN_SET:
					return " (" + strFieldName + " & " + strValue0 + " = " + strFieldName + ") ";
				case OP_TYPE.BV_DATA_NOT_IN_SET:
					return " (" + strFieldName + " & " + strValue0 + " <> " + strFieldName + ") ";
				case OP_TYPE.BV_INTERSECT:
					return " (" + strFieldName + " & " + strValue0 + " <> 0) ";
				case OP_TYPE.BV_NOT_INTERSECT:
					return " (" + strFieldName + " & " + strValue0 + " = 0) ";
				case OP_TYPE.BV_VALUE_IN_SET:
					return " (" + strFieldName + " & " + strValue0 + " = " + strValue0 + ") ";
				case OP_TYPE.BV_VALUE_NOT_IN_SET:
					return " (" + strFieldName + " & " + strValue0 + " <> " + strValue0 + ") ";
				default:
					// LIKE_CI, NOT_LIKE_CI and any other operator not listed are left to the
					// formatter.
					return a_sqlFormatter.GetRelationDBSpecific(strFieldName, this.m_OpType, strValue0);
			}
		}

		/// <summary>
		/// False for the four IN operators, so their first value is never turned into a parameter.
		/// </summary>
		private bool ParametricOpType 
		{
			get
			{
				if (m_OpType != OP_TYPE.IN &&
					m_OpType != OP_TYPE.IN_SQL &&
					m_OpType != OP_TYPE.NOT_IN &&
					m_OpType != OP_TYPE.NOT_IN_SQL)
				{
					return true;
				}
				return false;
			}
		}
	}
	/// <summary>
	/// Node that joins child conditions with the connective held in m_OpType.
	/// </summary>
	public class SqlRelType
	{
		internal SQL_RELTYPE m_OpType;
		/// <summary>
		/// Counts stored children, not whether any of them renders text.
		/// </summary>
		internal bool IsEmpty
		{
			get
			{
				return this.m_arlConditions.Count == 0;
			}
		}
		internal ArrayList m_arlConditions = new ArrayList();
		public SqlRelType(SQL_RELTYPE a_RelOpType)
		{
			this.m_OpType = a_RelOpType;
		}
		/// <summary>
		/// Null sides are dropped, so a node may hold zero, one or two children.
		/// </summary>
		public SqlRelType(object a_oLeftCondition, object a_oRightCondition, SQL_RELTYPE a_RelOpType):
			this(a_RelOpType)
		{
			if (a_oLeftCondition != null)
			{
				this.m_arlConditions.Add(a_oLeftCondition);
			}
			if (a_oRightCondition != null)
			{
				this.m_arlConditions.Add(a_oRightCondition);
			}
		}
		public SqlRelType(ArrayList a_arlConditions, SQL_RELTYPE a_RelOpType):
			this(a_RelOpType)
		{
			if (a_arlConditions == null)
			{
				throw new ArgumentNullException();
			}
			for (int i = 0; i < a_arlConditions.Count; i++)
			{
				if (a_arlConditions[i] != null)
				{
					this.m_arlConditions.Add(a_arlConditions[i]);
				}
			}
		}
		public void AppendCondition(SqlCondition a_condition)
		{
			if (a_condition != null)
			{
				this.m_arlConditions.Add(a_condition);
			}
		}
		public void AppendCondition(string a_strCondition)
		{
			if (String.IsNullOrEmpty(a_strCondition) == false)
			{
				this.m_arlConditions.Add(a_strCondition);
			}
		}
		/// <summary>
		/// Strings are used as they are and condition objects are rendered recursively; any other
		/// type, or null, gives empty text.
		/// </summary>
		public string GetCondition(object a_oCondition, SqlFormatter a_sqlFormatter)
		{
			string strCondition = string.Empty;
			if (a_oCondition != null)
			{
				string cond_string = a_oCondition as string;
				if (cond_string != null)
				{
					strCondition = cond_string;
				}
				if (a_oCondition is SqlCondition)
				{
					strCondition = ((SqlCondition)a_oCondition).GetRelation(a_sqlFormatter);
				}
				if (a_oCondition is SqlRelType)
				{
					strCondition = ((SqlRelType)a_oCondition).GetRelation(a_sqlFormatter);
				}
			}
			return strCondition;
		}
		/// <summary>
		/// Children that render empty are skipped, so no connective is left dangling. Under AND,
		/// children rendering "A=1", "" and "B=2" give " (A=1) AND (B=2)" with a leading space. A
		/// nested node's text is wrapped again in parentheses.
		/// </summary>
		public string GetRelation(SqlFormatter a_sqlFormatter)
		{
			if (0 == this.m_arlConditions.Count)
			{
				return string.Empty;
			}
			StringBuilder sbRel = new StringBuilder();
			for (int i = 0; i < this.m_arlConditions.Count; i++)
			{
				string strCondition = this.GetCondition(this.m_arlConditions[i], a_sqlFormatter);
				if (strCondition.Length != 0)
				{
					if (sbRel.Length > 0)
					{
						sbRel.Append(" ");
						sbRel.Append(this.FormatRelType(this.m_OpType));
					}
					sbRel.Append(" (");
					sbRel.Append(strCondition);
					sbRel.Append(")");
				}
			}
			return sbRel.ToString();
		}
		/// <summary>
		/// Any other value gives an empty connective, which leaves children separated only by
		/// spaces.
		/// </summary>
		public string FormatRelType(SQL_RELTYPE a_relOpType)
		{
			switch (a_relOpType)
			{
				case SQL_RELTYPE.AND:
					return "AND";
				case SQL_RELTYPE.OR:
					return "OR";
				default:
					return "";
			}
		}
	}
	public class SqlAND : SqlRelType
	{
		public SqlAND():
			base(SQL_RELTYPE.AND)
		{
		}
		public SqlAND(object a_oLeftCondition, object a_oRightCondition):
			base(a_oLeftCondition, a_oRightCondition, SQL_RELTYPE.AND)
		{
		}
		public SqlAND(ArrayList a_arlConditions):
			base(a_arlConditions, SQL_RELTYPE.AND)
		{
		}
	}
	public class SqlOR : SqlRelType
	{
		public SqlOR():
			base(SQL_RELTYPE.OR)
		{
		}
		public SqlOR(object a_oLeftCondition, object a_oRightCondition):
			base(a_oLeftCondition, a_oRightCondition, SQL_RELTYPE.OR)
		{
		}
		public SqlOR(ArrayList a_arlConditions):
			base(a_arlConditions, SQL_RELTYPE.OR)
		{
		}
	}

    public class AdditionalParameters
    {
        public bool DontAttachPrimaryKeyToOrderBy { get; set; }
    }
}
