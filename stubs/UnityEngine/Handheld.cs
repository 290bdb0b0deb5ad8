// Stand-in for Unity's UnityEngine.Handheld: vibration is printed.
using System;

namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate() => Console.Out.WriteLine("Vibrate");
    }
}
