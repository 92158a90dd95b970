// Stand-in for the Curvy spline plug-in (FluffyUnderware.Curvy): only the types that the game's Curvy files name.
namespace FluffyUnderware.Curvy
{
    public interface ICurvyMetadata
    {
    }
}

namespace FluffyUnderware.Curvy.Generator
{
    public class CGModule
    {
    }

    public class CGData
    {
    }

    public class CGModuleInputSlot
    {
    }

    public class CGModuleOutputSlot
    {
    }

    public class CGDataRequestParameter
    {
    }
}
