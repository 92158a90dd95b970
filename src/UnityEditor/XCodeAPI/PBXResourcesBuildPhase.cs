/*
 * Creates a resources build phase entry with a freshly generated GUID, the isa tag, fixed mask and
 * postprocessing values, and an empty files list that callers fill afterwards.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class PBXResourcesBuildPhase : FileGUIDListBase {
		public PBXResourcesBuildPhase()
		{
		}
		
		public static PBXResourcesBuildPhase Create()
		{
			PBXResourcesBuildPhase res = new PBXResourcesBuildPhase();
			res.guid = PBXGUID.Generate();
			res.m_Properties["isa"] = "PBXResourcesBuildPhase";
			res.m_Properties["buildActionMask"] = "2147483647";
			res.m_ListProperties["files"] = new System.Collections.Generic.List<string>();
			res.m_Properties["runOnlyForDeploymentPostprocessing"] = "0";
			return res;
		}
	}
}
