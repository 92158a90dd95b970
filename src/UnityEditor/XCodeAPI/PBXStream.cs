/*
 * Line reading helpers for the project file.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEditor.XCodeAPI {
	internal static class PBXStream {
		/// <summary>
		/// Adds lines to the list up to and including the first one that matches the condition,
		/// or up to the end of the reader.
		/// </summary>
		public static void ReadLinesWithConditionForLastLine(TextReader sr, List<string> list, Func<string, bool> condition)
		{
			string line;
			while ((line = sr.ReadLine()) != null)
			{
				list.Add(line);
				if (condition(line))
					break;
			}
		}
	}
}
