using UnityEngine;

namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// A button's caption. LocalizedLabel is null when the caption is not a LocalizedText.
	/// </summary>
	public class ButtonWithText : MonoBehaviour
	{
		[SerializeField] private TextContainer _label;

		public TextContainer Label => _label;

		public LocalizedText LocalizedLabel => _label as LocalizedText;
	}
}
