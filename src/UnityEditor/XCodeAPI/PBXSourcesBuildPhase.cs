/*
 * Creates a sources build phase entry with a freshly generated GUID, the isa tag, fixed mask and
 * postprocessing values, and an empty files list that callers fill afterwards.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class PBXSourcesBuildPhase : FileGUIDListBase {
		public PBXSourcesBuildPhase()
		{
		}
		
		public static PBXSourcesBuildPhase Create()
		{
			PBXSourcesBuildPhase res = new PBXSourcesBuildPhase();
			res.guid = PBXGUID.Generate();
			res.m_Properties["isa"] = "PBXSourcesBuildPhase";
			res.m_Properties["buildActionMask"] = "2147483647";
			res.m_ListProperties["files"] = new System.Collections.Generic.List<string>();
			res.m_Properties["runOnlyForDeploymentPostprocessing"] = "0";
			return res;
		}
	}
}
