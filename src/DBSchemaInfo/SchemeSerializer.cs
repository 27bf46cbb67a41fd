/*
 * Saves and loads schema snapshots and schema difference sets as XML files, then rebuilds object
 * links from the names read back. Each save sorts the object before serializing it. After loading,
 * columns, constraints and indexes get their owning table, and constraint and index columns are
 * mapped to the table's own column instances through SwitchColumns. Relations get their PK and FK
 * tables and columns through FixRelation. For difference sets, source and compared tables are
 * gathered into separate collections first, so each relation resolves only against tables on its
 * own side.
 */
using System;
using System.IO;
using System.Xml.Serialization;
using Vision.DataAccess.DBSchemaInfo;
using System.Collections;
using Vision.DataAccess.DBSchemaInfo.Assimilation;


namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Summary description for SchemeSerializer.
	/// </summary>
	public class SchemeSerializer
	{
		#region Save
		public static void SaveSchemesToXml(string a_strFileName, SchemeSerializeObject a_ssoLists)
		{
			// The writer is closed in the finally block, so the file handle is released even when
			// serialization throws.
			StreamWriter objWriter = null;
			try
			{
				// Sort reorders the caller's own object, not a copy.
				a_ssoLists.Sort();
				// XmlSerializer hands the work to the type's WriteXml inside a root element named
				// after the type, which is the name ReadXml checks for.
				XmlSerializer serializer = new XmlSerializer(a_ssoLists.GetType());

				objWriter = new StreamWriter(a_strFileName);
				serializer.Serialize(objWriter, a_ssoLists);
			}
			finally
			{
				if (objWriter != null)
					objWriter.Close();
			}
		}
		#endregion

		#region Load
		public static SchemeSerializeObject LoadSchemesFromXml(string a_strFileName)
		{
			SchemeSerializeObject lSchemeSerializeObject;
			StreamReader objReader = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SchemeSerializeObject));
				objReader = new StreamReader(a_strFileName);
				// Получаем объект
				lSchemeSerializeObject = (SchemeSerializeObject)serializer.Deserialize(objReader);
			}
			finally
			{
				if (objReader != null)
					objReader.Close();
			}
			// Only the tables get their links rebuilt; views and procedures are returned as read.
			FixAfterRead(lSchemeSerializeObject.Tables);
			return lSchemeSerializeObject;
		}
		#endregion



		/// <summary>
		/// DataBaseName and ServerName are copied from the collection onto each table. Relations
		/// are resolved against the whole a_stcTables, and a relation that cannot be resolved there
		/// is dropped.
		/// </summary>
		public static void FixAfterRead(SchemeObjectCollection<SchemeTable> a_stcTables)
		{
			foreach(SchemeTable lcSchemeTable in a_stcTables)
			{
				lcSchemeTable.DataBaseName = a_stcTables.DataBaseName;
				lcSchemeTable.ServerName = a_stcTables.ServerName;
				FixColumns(lcSchemeTable);
				FixConstraints(lcSchemeTable);
				FixIndexes(lcSchemeTable);
				FixRelations(lcSchemeTable, a_stcTables);
			}
		}
		private static void FixColumns(SchemeTable a_stTable)
		{
			foreach (SchemeColumn lcSchemeColumn in a_stTable.Columns)
				lcSchemeColumn.Table = a_stTable;
		}
		private static void FixConstraints(SchemeTable a_stTable)
		{
			foreach (SchemeConstraint lcSchemeConstraint in a_stTable.Constraints)
			{
				lcSchemeConstraint.Table = a_stTable;
				// Each name is looked up in the table and appended. SwitchColumns then rebuilds
				// the list, keeping only entries the table's Columns resolve by name, each
				// replaced by the table's own instance.
				foreach (string lcColumnName in lcSchemeConstraint.ColumnNames)
					lcSchemeConstraint.Columns.Add(a_stTable.Columns[lcColumnName]);
				lcSchemeConstraint.Columns = SwitchColumns(lcSchemeConstraint.Columns, a_stTable.Columns);
			}
		}
		private static void FixIndexes(SchemeTable a_stTable)
		{
			foreach (SchemeIndex lcSchemeIndex in a_stTable.Indexes)
			{
				lcSchemeIndex.Table = a_stTable;
				// This uses the same name resolution as for constraints, applied to index columns.
				foreach (string lcColumnName in lcSchemeIndex.ColumnNames)
					lcSchemeIndex.Columns.Add(a_stTable.Columns[lcColumnName]);
				lcSchemeIndex.Columns = SwitchColumns(lcSchemeIndex.Columns, a_stTable.Columns);
			}
		}
		private static void FixRelations(SchemeTable a_stTable, SchemeObjectCollection<SchemeTable> a_stcTables)
		{
			// The loop runs over an ArrayList copy because failed relations are removed from
			// a_stTable.Relations inside it.
			foreach (SchemeRelation lcSchemeRelation in new ArrayList(a_stTable.Relations))
			{
				if (!FixRelation(a_stcTables, lcSchemeRelation))
					a_stTable.Relations.Remove(lcSchemeRelation);
			}
		}
		#region SchemeTableDifferences
		public static void SaveDiffsToXml(string a_strFileName, SchemeSerializeDiffs a_ssdLists)
		{
			StreamWriter objWriter = null;
			try
			{
				a_ssdLists.Sort();
				XmlSerializer serializer = new XmlSerializer(a_ssdLists.GetType());

				objWriter = new StreamWriter(a_strFileName);
				serializer.Serialize(objWriter, a_ssdLists);
			}
			finally
			{
				if (objWriter != null)
					objWriter.Close();
			}
		}
		public static SchemeSerializeDiffs LoadDiffsFromXml(string a_strFileName)
		{
			SchemeSerializeDiffs lSchemeSerializeObject;
			StreamReader objReader = null;
			try
			{
				XmlSerializer serializer = new XmlSerializer(typeof(SchemeSerializeDiffs));
				objReader = new StreamReader(a_strFileName);
				lSchemeSerializeObject = (SchemeSerializeDiffs)serializer.Deserialize(objReader);
			}
			finally
			{
				if (objReader != null)
					objReader.Close();
			}
			FixAfterRead(lSchemeSerializeObject.Tables);
			return lSchemeSerializeObject;
		}
		
		/// <summary>
		/// Unlike the public overload, this one does not copy DataBaseName or ServerName onto the
		/// tables.
		/// </summary>
		private static void FixAfterRead(SchemeSimpleObjectDifferenceCollection<SchemeTableDifference> a_ssodcTables)
		{
			//Пожправляем ссылки таблиц внутри таблицы (FKTable, PKTable для релейшинов, Table для колонок, индексов, констрейнтов)
			//Собираем таблицы сначала в SchemeObjectCollection
			SchemeObjectCollection<SchemeTable> lcSourceTables = new SchemeObjectCollection<SchemeTable>();
			SchemeObjectCollection<SchemeTable> lcComparedTables = new SchemeObjectCollection<SchemeTable>();
            // All tables are collected before any relation is fixed, so a relation can point to a
            // table that appears later in a_ssodcTables.
            foreach (SchemeTableDifference lcSchemeTableDifference in a_ssodcTables)
			{
				if (lcSchemeTableDifference.SourceTable != null)
					lcSourceTables.Add(lcSchemeTableDifference.SourceTable);
				if (lcSchemeTableDifference.ComparedTable != null)
					lcComparedTables.Add(lcSchemeTableDifference.ComparedTable);
			}
            //Пожправляем ссылки таблиц внутри таблицы (FKTable, PKTable для релейшинов, Table для колонок, индексов, констрейнтов)
			//Fix SchemeTable InTable references
			foreach (SchemeTableDifference lcSchemeTableDifference in a_ssodcTables)
			{
				if (lcSchemeTableDifference.SourceTable != null)
				{
					FixColumns(lcSchemeTableDifference.SourceTable);
					FixConstraints(lcSchemeTableDifference.SourceTable);
					FixIndexes(lcSchemeTableDifference.SourceTable);
					FixRelations(lcSchemeTableDifference.SourceTable, lcSourceTables);
				}
				if (lcSchemeTableDifference.ComparedTable != null)
				{
					FixColumns(lcSchemeTableDifference.ComparedTable);
					FixConstraints(lcSchemeTableDifference.ComparedTable);
					FixIndexes(lcSchemeTableDifference.ComparedTable);
					FixRelations(lcSchemeTableDifference.ComparedTable, lcComparedTables);
				}
				//Fix RelationDifferences
				FixRelationDiffs(lcSchemeTableDifference.RelationDifferences, lcSourceTables, lcComparedTables);
			}
		}
		private static void FixRelationDiffs(SchemeSimpleObjectDifferenceCollection<SchemeRelationDifference> a_ssodcRelations, SchemeObjectCollection<SchemeTable> a_stcSourceTables, SchemeObjectCollection<SchemeTable> a_stcComparedTables)
		{
			// The bool from FixRelation is ignored here, so unresolved relations stay in the
			// difference collection.
			foreach (SchemeRelationDifference lcSchemeRelationDifference in a_ssodcRelations)
			{
				if (lcSchemeRelationDifference.SourceRelation != null)
					FixRelation(a_stcSourceTables, lcSchemeRelationDifference.SourceRelation);
				if (lcSchemeRelationDifference.ComparedRelation != null)
					FixRelation(a_stcComparedTables, lcSchemeRelationDifference.ComparedRelation);
			}
		}
		
		//Выставляет в зависимости от имен таблиц ссылки на PK и FKTable
		private static bool FixRelation(SchemeObjectCollection<SchemeTable> a_stcTables, SchemeRelation a_srRelation)
		{
			// Any exception while resolving, such as a PK table lookup that yields no table, makes
			// the method return false; fields assigned before the throw keep their values.
			try
			{
				a_srRelation.PKTable = a_stcTables[a_srRelation.PKTableName];
				foreach (string lcPKColumnName in a_srRelation.PKColumnNames)
					a_srRelation.PKColumns.Add(a_srRelation.PKTable.Columns[lcPKColumnName]);
				a_srRelation.PKColumns = SwitchColumns(a_srRelation.PKColumns, a_srRelation.PKTable.Columns);

				// A null FKTable is allowed: the FK columns are left untouched and the relation
				// still counts as resolved.
				a_srRelation.FKTable = a_stcTables[a_srRelation.FKTableName];
				if (a_srRelation.FKTable != null)
				{
					foreach (string lcFKColumnName in a_srRelation.FKColumnNames)
						a_srRelation.FKColumns.Add(a_srRelation.FKTable.Columns[lcFKColumnName]);
					a_srRelation.FKColumns = SwitchColumns(a_srRelation.FKColumns, a_srRelation.FKTable.Columns);
				}
				return true;
			}
			catch(Exception)
			{
				return false;
			}
		}
		
        #endregion
        #region Fix Columns functions

		/// <summary>
		/// Returns a new collection holding, in source order, the destination's column for each
		/// source name the destination resolves; a null source gives null. For example, source [Id,
		/// Old] against destination [Id, Name] gives [destination's Id].
		/// </summary>
		private static SchemeSimpleObjectCollection<SchemeColumn> SwitchColumns(SchemeSimpleObjectCollection<SchemeColumn> a_sccSourceCollection, SchemeSimpleObjectCollection<SchemeColumn> a_sccDestinationCollection)
		{
			if (a_sccSourceCollection == null)
				return null;
			SchemeSimpleObjectCollection<SchemeColumn> lcRe = new SchemeSimpleObjectCollection<SchemeColumn>();
			foreach (SchemeColumn lcSchemeColumn in a_sccSourceCollection)
				if (a_sccDestinationCollection[lcSchemeColumn.Name] != null)
					lcRe.Add(a_sccDestinationCollection[lcSchemeColumn.Name]);
			return lcRe;
		}
		/// <summary>
		/// Does the single-column form of the same lookup by name.
		/// </summary>
		private static SchemeColumn SwitchColumn(SchemeColumn a_scSourceColumn, SchemeSimpleObjectCollection<SchemeColumn> a_sccDestinationCollection)
		{
			return a_sccDestinationCollection[a_scSourceColumn.Name];
		}

		#endregion
	}
}
