// Stand-in for TextMesh Pro's TMPro.TMP_LinkInfo: one <link="id">…</link> of a text.
namespace TMPro
{
    public struct TMP_LinkInfo
    {
        private readonly string _linkId;

        // The number of visible characters inside the link.
        internal readonly int textLength;

        internal TMP_LinkInfo(string linkId, int textLength)
        {
            _linkId = linkId;
            this.textLength = textLength;
        }

        public string GetLinkID()
        {
            return _linkId;
        }
    }
}
