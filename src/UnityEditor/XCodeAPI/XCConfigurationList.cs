/*
 * Represents a configuration list entry whose main list holds build configuration GUIDs, exposed
 * as buildConfig. Create gives it a new GUID, the isa tag, an empty configuration list and a
 * visibility flag of 0.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class XCConfigurationList : GUIDListBase {
	
		/// <summary>
		/// Only isa and the configuration list are declared here; the list is written as a
		/// commented GUID list.
		/// </summary>
		static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType> {
			{"isa", PropertyType.Regular},
			{"buildConfigurations", PropertyType.CommentedGuidList},
		};
	
		public XCConfigurationList()
		{
		}
		
		protected override string mainListName {
			get {
				return "buildConfigurations";
			}
		}

		public List<string> buildConfig {
			get {
				return this.mainList;
			}
		}

		protected override SortedDictionary<string, PropertyType> knownProperties
		{
			get
			{
				return knownProps;
			}
		}
		
		/// <summary>
		/// The returned list is empty, so build configuration GUIDs must be added before it is
		/// written.
		/// </summary>
		public static XCConfigurationList Create()
		{
			XCConfigurationList res = new XCConfigurationList();
			res.guid = PBXGUID.Generate();
			res.m_Properties["isa"] = "XCConfigurationList";
			res.m_ListProperties["buildConfigurations"] = new System.Collections.Generic.List<string>();
			res.m_Properties["defaultConfigurationIsVisible"] = "0";
			return res;
		}
	}
}
