/*
 * Heals HP and adds fury on two independent timers. Each timer starts at its first period on
 * attach and counts down by deltaTime. On reaching zero it restarts at its regular period and
 * applies either a flat amount or a percentage of the matching maximum. A period of zero switches
 * that timer off.
 */
using TorvaRio.Utilities;
using Sirenix.OdinInspector;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
	/// <summary>
	/// Эффект регенерации
	/// </summary>
	[CreateAssetMenu(fileName = "RegenerationEffect", menuName = "Data/Effect/RegenerationEffect")]
	public class RegenerationEffect : Effect
	{
        [SerializeField] private float firstFuryPeriod;
		[SerializeField] private float furyPeriod;
		[SerializeField] private bool useFuryValuePct;
		[SerializeField, HideIf(nameof(useFuryValuePct), true)] private int furyValue;
		[SerializeField, ShowIf(nameof(useFuryValuePct), true)] private float furyValuePct;
        
		[SerializeField] private float firstHpPeriod;
        [SerializeField] private float hpPeriod;
        [SerializeField] private bool useHpValuePct;
        [SerializeField, HideIf(nameof(useHpValuePct), true)] private int hpValue;
		[SerializeField, ShowIf(nameof(useHpValuePct), true)] private float hpValuePct;
        
        private float waitHpTime;
        private float waitFuryTime;

		protected override void OnAttach(Context context)
		{
			waitHpTime = firstHpPeriod;
            waitFuryTime = firstFuryPeriod;
		}

		/// <summary>
		/// Changes only the period used after the next fury tick; the running countdown is left as
		/// is, and a result of 0 stops fury ticks.
		/// </summary>
		public void ChangeFuryPeriod(float value)
		{
			furyPeriod += value;
		}

		protected override void OnDetach()
		{
		}

		protected override void OnUpdate(float deltaTime)
		{
            if (hpPeriod != 0)
			{
                waitHpTime -= deltaTime;
                if (waitHpTime <= 0)
                {
                    // Reset rather than carried over: with hpPeriod 2, a frame that overshoots by
                    // 0.1 still leaves a full 2 seconds before the next heal. A firstHpPeriod of 0
                    // heals on the first update.
                    waitHpTime = hpPeriod;

                    var actionInfo = new ActionInfo
                    {
                    	sourcePosition = _target.Position.x,
                    	sourceId = _sourceInfo.sourceId,
                    	actionName = Name,
                    	groupId = _sourceInfo.groupId
                    };
                    
                    var healValue = useHpValuePct ? MathUtils.GetPercentInt(_target.HpMax, hpValuePct) : hpValue;
                    _target.ApplyHeal(healValue, actionInfo);
                }
			}
            
            if (furyPeriod != 0)
            {
                waitFuryTime -= deltaTime;
                if (waitFuryTime <= 0)
                {
                    waitFuryTime = furyPeriod;
                    var furyValueModified = useFuryValuePct ? MathUtils.GetPercentInt(_target.FuryMax, furyValuePct) : furyValue;
                    _target.ChangeFury(furyValueModified);
                }
            }
		}
	}
}
