// Stand-in for Unity's UnityEngine.Vector2Int: a 2D int vector.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Vector2Int
    {
        public int x;
        public int y;
    }
}
