// Stand-in for I2 Localization's I2.Loc.TermsPopupAttribute: an inspector hint that a string field holds a term (optionally of a category).
using UnityEngine;

namespace I2.Loc
{
    public class TermsPopupAttribute : PropertyAttribute
    {
        public TermsPopupAttribute(string filter = null)
        {
        }
    }
}
