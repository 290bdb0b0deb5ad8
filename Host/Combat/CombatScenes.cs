// Registers the fight's scenes (after Scenes.Register, whose content and window builders they use) and tells what a
// fight shows: its state and each person on the field.
using System.Linq;
using System.Text;
using Spine.Unity;
using TorvaRio;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using static System.FormattableString;

namespace Host
{
    public static class CombatScenes
    {
        public static void Register(GameContent content)
        {
            var combat = new CombatContent(content);
            SceneManager.RegisterBuilder("Combat", Scenes.CombatScene);
            foreach (LevelData level in content.Levels.Levels)
            {
                SceneManager.RegisterBuilder(level.logicScene, () => Scenes.LevelLogic(level, combat));
                SceneManager.RegisterBuilder(level.graphicsScene, Scenes.LevelGraphics);
            }
        }

        // The fight's state, the HUD's animator marks (cut scene, dialog, skip text, boss panel), and each person: id, group,
        // x, hp, armour, fury, state, facing, animation, effects. Empty outside a fight.
        public static string DescribeCombat()
        {
            var combat = Context.Instance?.GetOrNull<ICombatManager>();
            if (combat == null)
            {
                return string.Empty;
            }
            var text = new StringBuilder();
            var hud = Object.FindObjectOfType<CombatMainPanelController>();
            string marks = hud == null ? "" : string.Join(", ", hud.GetComponentsInChildren<Animator>(true)
                .SelectMany(a => a.Bools.Where(b => b.Value).Select(b => (a.gameObject == hud.gameObject ? "" : a.name + ".") + b.Key)));
            // Before the fight's start (OnInit) there is no camera yet.
            string camera = combat.CombatCamera == null ? "" : Invariant($", camera x {combat.CombatCamera.X:0.##}");
            text.AppendLine(Invariant($"combat: {combat.State}, time {combat.CombatTime:0.0} s{camera}, player {combat.PlayerName}{(marks == "" ? "" : ", hud: " + marks)}"));
            foreach (IPerson person in Context.Instance.GetGameObjectsOrNull<IPerson>() ?? Enumerable.Empty<IPerson>())
            {
                string animation = person.View.GetComponent<SkeletonAnimation>().AnimationState.GetCurrent(0)?.Animation.Name ?? "none";
                string effects = string.Join(", ", person.GetEffects().Where(e => !e.IsEnd).Select(e => e.Name));
                string state = person.State + (person.CanReborn ? " (can reborn)" : "");
                text.Append(Invariant($"person {person.Id} (group {person.GroupId}): x {person.Position.x:0.##}, hp {person.Hp}/{person.HpMax}, "))
                    .Append(Invariant($"armor {person.Armor}/{person.ArmorMax}, fury {person.Fury}/{person.FuryMax}, {state}, {person.Direction}, "))
                    .AppendLine("animation " + animation + (effects == "" ? "" : ", effects " + effects));
            }
            return text.ToString();
        }

    }
}
