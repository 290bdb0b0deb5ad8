// Stand-in for Unity's UnityEngine.KeyCode: the keys the game reads.
namespace UnityEngine
{
    public enum KeyCode
    {
        Escape = 27,
        Space = 32,
        A = 97,
        D = 100,
        E = 101,
        Q = 113,
        R = 114,
        S = 115,
        W = 119,
        RightArrow = 275,
        LeftArrow = 276
    }
}
