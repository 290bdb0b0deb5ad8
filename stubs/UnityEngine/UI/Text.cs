// Stand-in for Unity's UnityEngine.UI.Text: records its string and alignment. Draws nothing.
namespace UnityEngine.UI
{
    public class Text : Graphic
    {
        [SerializeField]
        private string _text = "";

        [SerializeField]
        private TextAnchor _alignment = TextAnchor.UpperLeft;

        public virtual string text
        {
            get => _text;
            set => _text = value ?? "";
        }

        public TextAnchor alignment
        {
            get => _alignment;
            set => _alignment = value;
        }
    }
}
