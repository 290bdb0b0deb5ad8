// Stand-in for TextMesh Pro's TMPro.TextMeshProUGUI: the UI text component; see TMP_Text.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
