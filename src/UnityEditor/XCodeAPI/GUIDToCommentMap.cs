/*
 * The comments written after GUIDs in the project file. The sections here write none of them.
 */
namespace UnityEditor.XCodeAPI {
	internal class GUIDToCommentMap {
	}
}
