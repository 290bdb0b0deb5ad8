/*
 * Formats a currency amount as display text, shortening gold from 100000 and soul stones or skulls
 * from 1000 to whole thousands with a K suffix.
 */
namespace TorvaRio.DeadlyRage
{
	public static class CurrencyUtils
	{
		private const int Kilo = 1000;
		private const string KiloString = "K";
		
		public static string GetCurrencyString(int value, CurrencyType type)
		{
			switch(type)
			{
				case CurrencyType.Gold:
				{
					if(value >= 100000)
						return GetKiloString(value);
				}
					break;
				case CurrencyType.SoulStone:
				case CurrencyType.Skull:
				{
					if(value >= Kilo)
						return GetKiloString(value);
				}
					break;
			}

			return value.ToString();
		}

		private static string GetKiloString(int value)
		{
			// Integer division truncates, so 1999 gives "1K".
			value /= Kilo;
			return value.ToString() + KiloString;
		}
	}
}
