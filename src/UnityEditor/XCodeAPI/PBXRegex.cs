/*
 * Patterns for the project file's lines: EndSection matches the comment that closes a section.
 */
using System.Text.RegularExpressions;

namespace UnityEditor.XCodeAPI {
	internal static class PBXRegex {
		public static Regex EndSection = new Regex(@"^/\* End \S+ section \*/$");
	}
}
