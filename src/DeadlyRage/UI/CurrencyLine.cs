/*
 * Builds rich text showing one sprite tag and amount for each non-zero currency, then passes it to
 * the base TextContainer.
 */
using System.Text;

namespace TorvaRio.DeadlyRage.UI
{
	public class CurrencyLine : TextContainer
	{
		private StringBuilder _stringBuilder;

		public void Init(CurrencyData data)
		{
			if (_stringBuilder == null)
			{
				_stringBuilder = new StringBuilder();
			}
			// Resetting Length reuses the builder. Example: gold 100 and medal 3 give <sprite
			// name=ResGold>100 <sprite name=ResMedal>3 with a trailing space; all zeros give empty
			// text.
			_stringBuilder.Length = 0;
			
			if (data.gold != 0)
			{
				_stringBuilder.Append("<sprite name=ResGold>");
				_stringBuilder.Append(data.gold);
				_stringBuilder.Append(" ");
			}
			if (data.soulStone != 0)
			{
				_stringBuilder.Append("<sprite name=ResSoulStone>");
				_stringBuilder.Append(data.soulStone);
				_stringBuilder.Append(" ");
			}
			if (data.skull != 0)
			{
				_stringBuilder.Append("<sprite name=ResSkull>");
				_stringBuilder.Append(data.skull);
				_stringBuilder.Append(" ");
			}
			if (data.medal != 0)
			{
				_stringBuilder.Append("<sprite name=ResMedal>");
				_stringBuilder.Append(data.medal);
				_stringBuilder.Append(" ");
			}
			
			SetText(_stringBuilder.ToString());
		}
		
		public void Init(string currencyStringData)
		{
			SetText(currencyStringData);
		}
	}
}
