/*
 * Opens named files as TextReader instances, through OpenFile and a TryOpenFile variant.
 */
using System.IO;

namespace DRARITEC.Generic
{
    public interface IFileReader
    {
        //Throws exception
        TextReader OpenFile(string filename);

        TextReader TryOpenFile(string filename);
    }
}
