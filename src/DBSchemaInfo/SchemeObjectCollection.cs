/*
 * Keeps a list of schema objects together with the database and server name they share, and finds
 * them by Name or UniqueName. It reads and writes itself as XML, with those two names as
 * attributes and each object as a child element.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Xml.Schema;
using System.Xml;

namespace Vision.DataAccess.DBSchemaInfo
{
	/// <summary>
	/// Kolekcja specjalizowana dla obiektow bazy danych (SchemeObject)
	/// </summary>
	[Serializable]
	public class SchemeObjectCollection<T> : List<T>, IXmlSerializable where T : SchemeObject
	{
		[XmlAttribute]
		public string DataBaseName
		{
			get { return m_strDataBaseName; }
			set { m_strDataBaseName = value; }
		}
		private string m_strDataBaseName;

		[XmlAttribute]
		public string ServerName
		{
			get { return m_strServerName; }
			set { m_strServerName = value; }
		}
		private string m_strServerName;

		/// <summary>
		/// Specjalizacja dla nazwy tabeli.
		/// </summary>
		public T this[string a_strName]
		{
			get
			{
				foreach(T CurrentObject in this)
				{
					// Exact-case match on either Name or UniqueName; the first match wins, and
					// null is returned when nothing matches.
					if(CurrentObject.Name == a_strName || CurrentObject.UniqueName == a_strName)
						return CurrentObject;
				}

				return default(T);			//musimy zwrócić nulla
			}
		}

		#region IXmlSerializable Members

		public XmlSchema GetSchema()
		{
			return null;
		}

		public void ReadXml(XmlReader reader)
		{
			string strDataBaseName = reader.GetAttribute("DataBaseName");
			string strServerName = reader.GetAttribute("ServerName");

			string elementName = reader.Name;

			// Attributes are read first because Read moves off the wrapper element. For an empty
			// wrapper such as <X/>, Read moves past it, the loop finds no items, and no end
			// element is consumed.
			reader.Read();
			// Only child elements whose name equals T's class name are read.
			while(reader.IsStartElement(typeof(T).Name))
			{
				XmlSerializer ser = new XmlSerializer(typeof(T));
				T obj = (T)ser.Deserialize(reader);
				Add(obj);
				reader.MoveToContent();
			}
			if(elementName == reader.Name)
			{
				reader.ReadEndElement();
			}
			// Set last because Add copies the names from the first item read, which would
			// otherwise replace the attribute values.
			DataBaseName = strDataBaseName;
			ServerName = strServerName;
		}

		public void WriteXml(XmlWriter writer)
		{
			writer.WriteAttributeString("DataBaseName", DataBaseName);
			writer.WriteAttributeString("ServerName", ServerName);

			foreach(T obj in this)
			{
				XmlSerializer ser = new XmlSerializer(obj.GetType());
				XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
				// Mapping the empty prefix to the empty namespace keeps the serializer from
				// writing xmlns declarations on each child.
				ns.Add("", "");
				ser.Serialize(writer, obj, ns);
			}
		}

		#endregion

		/// <summary>
		/// Dodaj element do listy.
		/// </summary>
		/// <param name="element"></param>
		/// <returns></returns>
		public T Add(T element)
		{
			// The first element added sets the collection's database and server names, and later
			// ones leave them unchanged. This method hides List.Add, so calls through a List<T>
			// reference skip this step.
			if(this.Count == 0)
			{
				DataBaseName = element.DataBaseName;
				ServerName = element.ServerName;
			}
			base.Add(element);
			return element;
		}

		/// <summary>
		/// Indeksacja nie uwzgledniajaca wielkosci liter.
		/// </summary>
		/// <param name="a_strName">Nazwa obiektu lub uniqueName.</param>
		/// <returns>Znaleziony obiekt albo null/nic.</returns>
		public T GetCI(string a_strName)
		{
			foreach(T CurrentObject in this)
			{
				if(CurrentObject.Name.Equals(a_strName, StringComparison.OrdinalIgnoreCase)
					|| CurrentObject.UniqueName.Equals(a_strName, StringComparison.OrdinalIgnoreCase))
					return CurrentObject;
			}

			return default(T);			//musimy zwrócić nulla
		}
	}
}
