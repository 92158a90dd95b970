/*
 * Value clamping modes and message severity levels for the DevTools layer.
 */
namespace FluffyUnderware.DevTools
{ 
    public enum DTValueClamping
    {
        None,
        Min,
        Max,
        Range
    }

    /// <summary>
    /// Type of message
    /// </summary>
    public enum DTMessageType
    {
        None,
        Info,
        Warning,
        Error
    }
}
