// Stand-in for the engine's UnityEngine.Animations namespace: the project imports it and uses
// nothing from it, so it holds only this marker.
namespace UnityEngine.Animations
{
    internal static class Namespace
    {
    }
}
