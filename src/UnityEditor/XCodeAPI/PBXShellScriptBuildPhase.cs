/*
 * Describes a shell script build phase whose allowed properties come from a static table, with the
 * files list exposed as its main list. It has no factory method, so a new instance starts with no
 * properties set.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class PBXShellScriptBuildPhase : GUIDListBase {
	
		/// <summary>
		/// Maps each property name this entry understands to its kind: files is a commented GUID
		/// list, while input and output paths are plain value lists.
		/// </summary>
		static SortedDictionary<string, PropertyType> knownProps = new SortedDictionary<string, PropertyType> {
			{"isa", PropertyType.Regular},
			{"buildActionMask", PropertyType.Regular},
			{"files", PropertyType.CommentedGuidList},
			{"inputPaths", PropertyType.RegularList},
			{"outputPaths", PropertyType.RegularList},
			{"shellPath", PropertyType.Regular},
			{"shellScript", PropertyType.Regular},
			{"runOnlyForDeploymentPostprocessing", PropertyType.Regular}
		};
		
		public PBXShellScriptBuildPhase()
		{
		}
		protected override string mainListName
		{
			get
			{
				return "files";
			}
		}

		/// <summary>
		/// Exposes the base class's main list, which mainListName points at the files property.
		/// </summary>
		public List<string> file
		{
			get
			{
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
	}
}
