/*
 * Base of a build phase whose main list is its files list of build file GUIDs.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal abstract class FileGUIDListBase : GUIDListBase {

		static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType> {
			{"isa", PropertyType.Regular},
			{"buildActionMask", PropertyType.Regular},
			{"files", PropertyType.CommentedGuidList},
			{"runOnlyForDeploymentPostprocessing", PropertyType.Regular}
		};

		protected override string mainListName
		{
			get
			{
				return "files";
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
