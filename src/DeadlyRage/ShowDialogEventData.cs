using System;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Asks the UI to show a dialog. The texts are localization terms; the id "RewardDialog"
	/// picks the dialog with a currency line.
	/// </summary>
	public struct ShowDialogEventData
	{
		public string id;
		public string header;
		public string text;
		public string okText;
		public string cancelText;
		public bool okOnly;
		public Action onOk;
		public Action onCancel;
		public CurrencyData currencyLine;
	}
}
