/*
 * Internal property kinds used when handling Xcode project dictionaries, with None last.
 */
namespace UnityEditor.XCodeAPI
{
    internal enum PropertyType
    {
        Regular,
        RegularList,
        CommentedGuid,
        CommentedGuidList,
        BuildPropertiesList,
        ProjectAttributeList,
        ProjectReferenceList,
        None
    }
}
