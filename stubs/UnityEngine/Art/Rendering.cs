// Stand-in for the Unity engine's rendering enums (UnityEngine.Rendering.ShadowCastingMode); nothing
// is lit or drawn.
namespace UnityEngine.Rendering
{
    public enum ShadowCastingMode
    {
        Off = 0,
        On = 1,
        TwoSided = 2,
        ShadowsOnly = 3
    }
}
