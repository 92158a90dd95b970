/*
 * Source tree kinds for Xcode project paths, including an absolute one.
 */
namespace UnityEditor.XCodeAPI
{
    public enum PBXSourceTree
    {
        Absolute,
        Group,
        Build,
        Developer,
        Sdk,
        Source
    }
}
