// Stand-in for Unity's UnityEngine.Screen: the screen size in pixels of a 1920x1080 phone held sideways.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width => 1920;

        public static int height => 1080;
    }
}
