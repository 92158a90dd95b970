// Stand-in for the Unity engine (UnityEngine.Assertions): the namespace the game imports; the game calls no Assert member yet.
namespace UnityEngine.Assertions
{
    public static class Assert
    {
    }
}
