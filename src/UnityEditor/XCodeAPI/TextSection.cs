/*
 * Keeps a section as raw lines, reading them until the end-of-section pattern matches and
 * replaying them unchanged on write.
 */
using System.IO;
using System.Collections.Generic;

namespace UnityEditor.XCodeAPI {
	internal class TextSection : SectionBase
   {
      public List<string> text = new List<string>();
      public override void ReadSection( string curLine, TextReader sr )
		{
   		// The caller has already read the line that opened the section, so it is stored first to
   		// keep the section complete.
   		text.Add( curLine );
   		PBXStream.ReadLinesWithConditionForLastLine(sr, text, 
					delegate( string s )
					{ 
						return PBXRegex.EndSection.IsMatch( s );
					} 
				);
		}

		public override void WriteSection( TextWriter sw, GUIDToCommentMap comments )
		{
			sw.WriteLine(); // write a blank line to separate this from other groups
   		foreach( var v in text )
   		{
   			sw.WriteLine( v );
   		}
		}
   }
}
