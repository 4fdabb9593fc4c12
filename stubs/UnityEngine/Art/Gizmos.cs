// Stand-in for the Unity engine's Gizmos (editor scene-view drawing): nothing is drawn; the engine
// stand-in never calls OnDrawGizmos, so these only keep the scripts' editor helpers compiling.
namespace UnityEngine
{
    public static class Gizmos
    {
        public static Color color = Color.white;

        public static void DrawWireSphere(Vector3 center, float radius)
        {
        }
    }
}
