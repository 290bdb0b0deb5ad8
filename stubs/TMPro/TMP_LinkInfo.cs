// Stand-in for TextMesh Pro's TMPro.TMP_LinkInfo: one <link="id">…</link> of a text, with the visible characters it covers.
namespace TMPro
{
    public struct TMP_LinkInfo
    {
        private string _linkId;

        public int linkTextfirstCharacterIndex;
        public int linkTextLength;

        public TMP_LinkInfo(string linkId, int firstCharacterIndex, int length)
        {
            _linkId = linkId;
            linkTextfirstCharacterIndex = firstCharacterIndex;
            linkTextLength = length;
        }

        public string GetLinkID()
        {
            return _linkId;
        }
    }
}
