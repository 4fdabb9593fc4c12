// Stand-in for the Unity engine's Screen: a fixed portrait phone display of 1080 x 1920 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1080;
        public static int height => 1920;
        public static float dpi => 420f;
    }
}
