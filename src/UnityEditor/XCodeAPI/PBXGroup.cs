/*
 * A group entry of the project tree, whose main list holds the GUIDs of its children.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class PBXGroup : GUIDListBase {

		static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType> {
			{"isa", PropertyType.Regular},
			{"children", PropertyType.CommentedGuidList},
			{"name", PropertyType.Regular},
			{"path", PropertyType.Regular},
			{"sourceTree", PropertyType.Regular}
		};

		public PBXGroup()
		{
		}

		protected override string mainListName
		{
			get
			{
				return "children";
			}
		}

		protected override SortedDictionary<string, PropertyType> knownProperties
		{
			get
			{
				return knownProps;
			}
		}
	}
}
