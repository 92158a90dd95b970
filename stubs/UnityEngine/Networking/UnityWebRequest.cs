// Stand-in for the Unity engine (UnityEngine.Networking): the namespace the game imports; the game calls no member of UnityWebRequest yet (its downloads use WWW).
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
