/*
 * Contract for a project file section that can be parsed and written back.
 */
using System.IO;

namespace UnityEditor.XCodeAPI {
	internal abstract class SectionBase
	{
		public abstract void ReadSection( string curLine, TextReader sr );
		public abstract void WriteSection( TextWriter sw, GUIDToCommentMap comments );
	}
}
