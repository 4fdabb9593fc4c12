// Stand-in for the Unity engine's rendering enums (UnityEngine.Rendering.ShadowCastingMode) and for
// the UnityEngine.Experimental.GlobalIllumination namespace that a script imports (its light mode
// enum); nothing is lit or drawn.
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

namespace UnityEngine.Experimental.GlobalIllumination
{
    public enum LightMode : byte
    {
        Realtime = 0,
        Mixed = 1,
        Baked = 2,
        Unknown = 3
    }
}
