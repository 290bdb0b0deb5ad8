using UnityEngine;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// A currency line followed by the icons of the heroes a level unlocks; the hero part is hidden
	/// when there are none.
	/// </summary>
	public class RewardLine : CurrencyLine
	{
		[SerializeField] private GameObject _heroNode;
		[SerializeField] private Image[] _heroIcons;

		public void InitHeroNode(HeroData[] heroes)
		{
			int count = heroes == null ? 0 : Mathf.Min(heroes.Length, _heroIcons.Length);
			_heroNode.SetActive(count != 0);

			for (int i = 0; i < _heroIcons.Length; i++)
			{
				_heroIcons[i].gameObject.SetActive(i < count);

				if (i < count)
				{
					_heroIcons[i].sprite = heroes[i].IconOpen;
				}
			}
		}
	}
}
