/*
 * Builds a variant group: a group entry tagged PBXVariantGroup, carrying the given name, a
 * group-relative source tree and an empty children list.
 */
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class PBXVariantGroup : PBXGroup {
		
		public PBXVariantGroup() : base ()
		{
		}
		
		public static PBXVariantGroup Create (string name) {
			PBXVariantGroup res = new PBXVariantGroup ();
			res.guid = PBXGUID.Generate ();
			res.m_Properties ["isa"] = "PBXVariantGroup";
			res.m_Properties ["name"] = name;
			res.m_Properties ["sourceTree"] = "<group>";
			res.m_ListProperties ["children"] = new List<string> ();
			return res;
		}

	}
}
