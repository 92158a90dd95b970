/*
 * Reads text assets from Unity's Resources folders for the IFileReader interface, returning each
 * asset's whole text wrapped in a StringReader.
 */
using System;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;
using DRARITEC.Generic;

namespace DRARITEC.Unity {
    public class ResourceReader : IFileReader {
        
        public TextReader OpenFile(string filename) {
            // Throws when the asset is missing; callers that can do without the file use
            // TryOpenFile, which returns null.
            TextReader reader = TryOpenFile(filename);
            if(reader == null) {
                throw new Exception("Text Asset didn\'t load properly! " + filename);
            } else {
                return reader;
            }
        }
        
        public TextReader TryOpenFile(string filename) {
            // filename is a path relative to a Resources folder, without extension.
            TextAsset asset = Resources.Load(filename, typeof(TextAsset)) as TextAsset;
            return asset != null ? new StringReader(asset.text) : null;
        }
    }
}
