// Stand-in for the Unity engine: the UnityEngine.Networking namespace (imported by the game; HTTP goes through the RestClient stand-in).
namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
    }
}
