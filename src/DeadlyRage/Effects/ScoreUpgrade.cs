/*
 * Adjusts the score manager once on attach, passing modifierGoldRewardPct to
 * ChangeItemGoldRewardPct and modifierAdditionalSkulls to ChangeAdditionalSkulls. Detach does not
 * call either one back.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "ScoreUpgrade", menuName = "Data/Effect/ScoreUpgrade")]
    public class ScoreUpgrade : Effect
    {
        [SerializeField] private float modifierGoldRewardPct;
        [SerializeField] private int modifierAdditionalSkulls;

        protected override void OnAttach(Context context)
        {
            var scoreManager = context.Get<IScoreManager>();
            scoreManager.ChangeItemGoldRewardPct(modifierGoldRewardPct);
            scoreManager.ChangeAdditionalSkulls(modifierAdditionalSkulls);
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
        }
    }
}
