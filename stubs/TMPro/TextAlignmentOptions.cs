// Stand-in for TextMesh Pro's TMPro.TextAlignmentOptions: the nine alignments the game picks from.
namespace TMPro
{
    public enum TextAlignmentOptions
    {
        TopLeft,
        Top,
        TopRight,
        Left,
        Center,
        Right,
        BottomLeft,
        Bottom,
        BottomRight
    }
}
