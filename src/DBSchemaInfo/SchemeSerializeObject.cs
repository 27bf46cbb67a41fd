/*
 * Holds a database schema snapshot as three collections (tables, views and procedures) and reads
 * and writes it as one XML element. The collections are filled by the constructor from an
 * ISchemeInfo source, by ReadXml, or through the property setters. WriteXml and ReadXml must keep
 * the same order: tables, views, procedures. Sort and the Remove methods edit the held collections
 * in place. The static GetTablesByDependenciesOrder orders tables so that the tables they
 * reference through relations come first.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using System.ComponentModel;
using Vision.DataAccess.DBSchemaInfo;
using System.Collections.Generic;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Summary description for SchemeSerializeObject.
	/// </summary>
	public class SchemeSerializeObject:IXmlSerializable
	{
		private SchemeObjectCollection<SchemeTable> m_socTables;
		private SchemeObjectCollection<SchemeView> m_socViews;
		private SchemeObjectCollection<SchemeProcedure> m_socProcedures;

		/// <summary>
		/// The attribute is written only when SourceType differs from None, matching the default
		/// declared here; on read, the value is parsed from that attribute by enum name.
		/// </summary>
		[XmlAttribute]
		[DefaultValue(typeof(ClientParams.DataSourceTypes), "None")]
		public ClientParams.DataSourceTypes SourceType = ClientParams.DataSourceTypes.None;
		[XmlIgnore]
		public string RecentConnectionString;

		/// <summary>
		/// This constructor leaves all three collections null, and WriteXml calls GetType on each,
		/// so ReadXml or the setters must fill them before writing.
		/// </summary>
		public SchemeSerializeObject()
		{
		}
		public SchemeSerializeObject(ISchemeInfo a_iScheme)
		{
			// The finally block ends the columns cache even when one of the three calls throws, so
			// begin and end stay paired.
			try
			{
				OleDBSchemeCollector.BeginUseColumnsCache();
				
				m_socTables = a_iScheme.GetTables();
				m_socViews = a_iScheme.GetViews();
				m_socProcedures = a_iScheme.GetProcedures();
			}
			finally
			{
				OleDBSchemeCollector.EndUseColumnsCache();
			}
		}
		
		public SchemeObjectCollection<SchemeTable> Tables
		{
			get
			{
				return m_socTables;
			}
			set
			{
				m_socTables = value;
			}
		}
		public SchemeObjectCollection<SchemeView> Views
		{
			get
			{
				return m_socViews;
			}
			set
			{
				m_socViews = value;
			}
		}
		public SchemeObjectCollection<SchemeProcedure> Procedures
		{
			get
			{
				return m_socProcedures;
			}
			set
			{
				m_socProcedures = value;
			}
		}
		public void Sort()
		{
			if (m_socTables != null)
				m_socTables.Sort();
			if (m_socViews != null)
				m_socViews.Sort();
			if (m_socProcedures != null)
				m_socProcedures.Sort();
		}
		//Сортировка таблиц так чтобы зависимые таблицы стояли после тех от которых они зависят
		public static List<SchemeTable> GetTablesByDependenciesOrder(IEnumerable<SchemeTable> a_tables)
		{
			// In the result, each table appears once, after every table it references, and tables
			// reached only through relations are included even if absent from a_tables. For
			// example, input C, A with C referencing B and B referencing A gives A, B, C.
			List<SchemeTable> lstTables = new List<SchemeTable>();
			foreach(SchemeTable table in a_tables)
				if (!lstTables.Contains(table))
				{
					List<SchemeTable> lstDependenciesForThisTable = new List<SchemeTable>();
					AddDependentTables(table, lstDependenciesForThisTable);
					foreach (SchemeTable dependentTable in lstDependenciesForThisTable)
					{
						if (!lstTables.Contains(dependentTable))
							lstTables.Add(dependentTable);
					}
					if (!lstTables.Contains(table))
						lstTables.Add(table);
				}
			return lstTables;
		}
		/// <summary>
		/// Collects into a_lstDependent the tables that table references on the PK side, deepest
		/// first. Relations where table itself is the PK side are skipped, and the Contains check
		/// stops the recursion on cycles.
		/// </summary>
		private static void AddDependentTables(SchemeTable table, IList<SchemeTable> a_lstDependent)
		{
			foreach (SchemeRelation relation in table.Relations)
				if (relation.PKTable != table && !a_lstDependent.Contains(relation.PKTable))
				{
					// Each referenced table is moved to the end once its own references are collected,
					// e.g. for C referencing B and B referencing A the list becomes A, B before C is added.
					a_lstDependent.Add(relation.PKTable);
					AddDependentTables(relation.PKTable, a_lstDependent);
					a_lstDependent.Remove(relation.PKTable);
					a_lstDependent.Add(relation.PKTable);
				}
		}
		/// <summary>
		/// Each relation of a_table is removed from the Relations list of the table on its other
		/// side. Self-relations and null FK sides are left alone, so a_table's own list is not
		/// changed while it is being iterated.
		/// </summary>
		public void RemoveTable(SchemeTable a_table)
		{
			foreach (SchemeRelation rel in a_table.Relations)
			{   
				if (rel.PKTable!=a_table)
					rel.PKTable.Relations.Remove(rel);
				if (rel.FKTable != a_table && rel.FKTable!=null)
					rel.FKTable.Relations.Remove(rel);
			}
			this.Tables.Remove(a_table);
		}
		public void RemoveView(SchemeView a_view)
		{   
			this.Views.Remove(a_view);
		}
		public void RemoveProcedure(SchemeProcedure a_procedure)
		{   
			this.Procedures.Remove(a_procedure);
		}
		#region IXmlSerializable Members

		#region IXmlSerializable Members

		public System.Xml.Schema.XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			// Only an element named after the runtime type is read; otherwise the collections keep
			// their previous values and only the end tag is consumed.
			if (reader.IsStartElement(this.GetType().Name))
			{
				// These empty collections only supply the types for the XmlSerializer instances
				// below and are then replaced by the deserialized ones.
				m_socTables = new SchemeObjectCollection<SchemeTable>();
				m_socViews = new SchemeObjectCollection<SchemeView>();
				m_socProcedures = new SchemeObjectCollection<SchemeProcedure>();
				while (reader.MoveToNextAttribute())
				{
					if (reader.Name == "SourceType")
						SourceType = (ClientParams.DataSourceTypes) Enum.Parse(typeof (ClientParams.DataSourceTypes), reader.Value);
				}
				// Steps past the start tag into the children; each MoveToContent skips whitespace
				// before the next collection.
				reader.Read();

				XmlSerializer serializer1 = new XmlSerializer(m_socTables.GetType());
				m_socTables = (SchemeObjectCollection<SchemeTable>)serializer1.Deserialize(reader);
				reader.MoveToContent();
				XmlSerializer serializer2 = new XmlSerializer(m_socViews.GetType());
				m_socViews = (SchemeObjectCollection<SchemeView>)serializer2.Deserialize(reader);
				reader.MoveToContent();
				XmlSerializer serializer3 = new XmlSerializer(m_socProcedures.GetType());
				m_socProcedures = (SchemeObjectCollection<SchemeProcedure>)serializer3.Deserialize(reader);
				reader.MoveToContent();
			 }
			reader.ReadEndElement();
		}

		public void WriteXml(XmlWriter writer)
		{
			// The empty prefix and namespace pair keeps the default xsi and xsd declarations off
			// the child elements.
			XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
			ns.Add("", "");
			if (SourceType != ClientParams.DataSourceTypes.None)
				writer.WriteAttributeString("SourceType", SourceType.ToString());
			
			XmlSerializer serializer1 = new XmlSerializer(m_socTables.GetType());
			serializer1.Serialize(writer, m_socTables, ns);
			XmlSerializer serializer2 = new XmlSerializer(m_socViews.GetType());
			serializer2.Serialize(writer, m_socViews, ns);
			XmlSerializer serializer3 = new XmlSerializer(m_socProcedures.GetType());
			serializer3.Serialize(writer, m_socProcedures, ns);
		}
		#endregion

		#endregion
	}
}
