/*
 * Bans skills on the target while attached, matching skills by name. Attach sets IsBan on the
 * chosen skills and detach clears it. Both passes use the same selection, so they cover the same
 * skills when the target's skill list is unchanged.
 */
using TorvaRio.DeadlyRage.Skills;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    [CreateAssetMenu(fileName = "BanSkillEffect", menuName = "Data/Effect/BanSkillEffect")]
    public class BanSkillEffect : Effect
    {
        #region Fields

        [SerializeField] private Skill skillName;
        [SerializeField] private bool allButThis;

        #endregion
        
        #region Methods

        protected override void OnAttach(Context context)
        {
            foreach (var skill in _target.GetSkills())
            {
                // With allButThis, every skill except the named one is banned; a null skillName
                // bans all of them.
                if (allButThis)
                {
                    if (skillName == null || skill.name != skillName.name)
                    {
                        skill.IsBan = true;
                    }
                }
                else
                {
                    // Otherwise only the named skill is banned, and a null skillName bans none.
                    if (skillName != null && skill.name == skillName.name)
                    {
                        skill.IsBan = true;
                    }
                }
            }
        }

        protected override void OnUpdate(float deltaTime)
        {
        }

        protected override void OnDetach()
        {
            foreach (var skill in _target.GetSkills())
            {
                if (allButThis)
                {
                    if (skillName == null || skill.name != skillName.name)
                    {
                        skill.IsBan = false;
                    }
                }
                else
                {
                    if (skillName != null && skill.name == skillName.name)
                    {
                        skill.IsBan = false;
                    }
                }
            }
        }

        #endregion
    }
}
