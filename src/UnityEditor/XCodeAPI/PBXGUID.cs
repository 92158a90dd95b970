/*
 * Makes a new project GUID: 24 upper-case hexadecimal digits.
 */
using System;

namespace UnityEditor.XCodeAPI {
	internal static class PBXGUID {
		public static string Generate()
		{
			return Guid.NewGuid().ToString("N").Substring(0, 24).ToUpperInvariant();
		}
	}
}
