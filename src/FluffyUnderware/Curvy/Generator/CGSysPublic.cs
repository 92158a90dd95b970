/*
 * Curvy generator option enums, plus contracts for resource loading, resource collections and
 * modules that answer slot data requests.
 */
#region ### PUBLIC ENUMS ### 

namespace FluffyUnderware.Curvy.Generator
{
    public enum CGReferenceMode
    {
        Source,
        Self
    }


    public enum CGUVEnum
    {
        U,
        V
    }

    public enum CGKeepAspectMode
    {
        Off,
        ScaleU,
        ScaleV
    }

    public enum CGYesNoAuto
    {
        Yes,
        No,
        Auto
    }

    public enum CGColliderEnum
    {
        None,
        Mesh,
        Box,
        Sphere
    }
}

#endregion

#region ### PUBLIC INTERFACES ###

namespace FluffyUnderware.Curvy.Generator
{
    public interface IExternalInput
    {
        bool SupportsIPE { get; }
    }

    public interface ICGResourceLoader
    {
        UnityEngine.Component Create(CGModule module, string context);
        void Destroy(CGModule module, UnityEngine.Component obj, string context, bool kill);
    }

    public interface ICGResourceCollection
    {
        int Count { get; }
        UnityEngine.Component[] ItemsArray { get; }
    }

    public interface IOnRequestProcessing
    {
        /// <summary>
        /// A module answers a request from an input slot for one of its output slots, with any
        /// number of request parameters, and returns an array of CGData.
        /// </summary>
        CGData[] OnSlotDataRequest(CGModuleInputSlot requestedBy, CGModuleOutputSlot requestedSlot, params CGDataRequestParameter[] requests);
    }

    /// <summary>
    /// Path providers also report total length and whether the path is closed.
    /// </summary>
    public interface IOnRequestPath : IOnRequestProcessing
    {
        float PathLength { get; }
        bool PathIsClosed { get; }
    }
}
#endregion
