/*
 * Xcode file build categories with explicit values 0 to 4.
 */
namespace UnityEditor.XCodeAPI
{
    internal enum PBXFileType
    {
        NotBuildable = 0,
        Framework = 1,
        Source = 2,
        Resource = 3,
        CopyFile = 4,
    }
    
}
