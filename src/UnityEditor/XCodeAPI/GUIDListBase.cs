/*
 * Base of a project entry: its GUID, its single-valued properties and its list properties. The
 * main list is the list property that a subclass names, and knownProperties tells the kind of each
 * property the entry understands.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal abstract class GUIDListBase {
		public string guid;
		public Dictionary<string, string> m_Properties = new Dictionary<string, string>();
		public Dictionary<string, List<string>> m_ListProperties = new Dictionary<string, List<string>>();

		protected abstract string mainListName { get; }

		protected List<string> mainList
		{
			get
			{
				return m_ListProperties[mainListName];
			}
		}

		protected abstract SortedDictionary<string, PropertyType> knownProperties { get; }
	}
}
