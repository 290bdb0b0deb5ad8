// The levels' trigger trees, made with the game's trigger nodes: each level has a "Main" script (cut scene and dialog,
// the camera on the hero, waves, counter, hint, timer, and the end in a win) and a "Defeat" trigger that loses when the hero dies; the
// first level teaches the attack (TutorialWaitSkill), the boss level opens a gate to its boss, quests run against a
// timer, and the survival level sends waves until the hero falls (NextWave after each).
using System.Collections.Generic;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Triggers;
using UnityEngine;
using static Host.Kit;

namespace Host
{
    internal static class LevelTrees
    {
        /// <summary>
        /// The yielded names become the trigger objects' names, and LevelLogic looks for "Main" by
        /// name. Trees are named after the level, for example "Level1Main".
        /// </summary>
        public static IEnumerable<(string Name, BehaviourTreeData Tree)> For(LevelData level, CombatContent content, GameObject hintAnchor)
        {
            BehaviourTreeData main = Tree(level.name + "Main");
            if (level.type == LevelType.Survival)
            {
                Survival(main, content);
            }
            else
            {
                Script(main, level, content, hintAnchor);
            }
            yield return ("Main", main);
            BehaviourTreeData defeat = Tree(level.name + "Defeat");
            // "Player" is the hero's person id. The Lose node follows the death check in the same
            // tree.
            Node<OnPersonDead>(defeat, null, ("_personId", "Player"));
            Node<Lose>(defeat, null);
            yield return ("Defeat", defeat);
            if (level.type == LevelType.Quest)
            {
                BehaviourTreeData time = Tree(level.name + "TimeLimit");
                // The timer shows 90. After a 90-second wait, Lose ends the quest, whatever state
                // Main has reached.
                Node<ShowTimer>(time, null, ("_value", FloatVar.CreateConstant(90)));
                Node<Wait>(time, null, ("_time", FloatVar.CreateConstant(90)));
                Node<Lose>(time, null);
                yield return ("TimeLimit", time);
            }
        }

        private static void Script(BehaviourTreeData tree, LevelData level, CombatContent content, GameObject hintAnchor)
        {
            // The skip message key is "Skip" plus the level name, for example "SkipLevel1".
            Node<ActivateCutScene>(tree, null, ("_active", true), ("_skipMsg", "Skip" + level.name));
            Node<SetPositionCamera>(tree, null, ("_targetId", "Start"));
            // Story levels read lines from a folder named after the level, others from one named
            // after the type, for example "Dialog/Level1/Hero" or "Dialog/Quest/Enemy".
            string lines = "Dialog/" + (level.type == LevelType.Story ? level.name : level.type.ToString());
            Say(tree, lines + "/Hero", false);
            Say(tree, lines + "/Enemy", true);
            Node<ActivateCutScene>(tree, null, ("_active", false));
            FollowHero(tree, true);
            Node<ShowCounter>(tree, null, ("_value", IntegerVar.CreateVariable("Wave")));
            // Wave 1 has two raiders, one at each side. Since its number is 1, they appear without
            // the spawn animation.
            Wave(tree, content.Raider, 1, "SpawnRight", "SpawnLeft");
            if (level.name == "Level1")
            {
                // The first fight waits, frozen, until the player strikes once.
                Node<ShowHint>(tree, null, ("_positionVar", GameObjectVar.CreateConstant(hintAnchor)), ("_text", "Help/Combat/Attack"),
                    ("_direction", HintDirection.LeftBottom), ("_duration", 3f));
                // Waits for the level hero's first skill, the attack that Hero puts on control 0.
                Node<TutorialWaitSkill>(tree, null, ("_actionType", PlayerActionType.Skill), ("_skill", level.hero.Person.skills[0]));
            }
            Cleared(tree);
            if (level.type == LevelType.Story)
            {
                // Only story levels show a 60 timer. After the second wave it is shown again with
                // 0.
                Node<ShowTimer>(tree, null, ("_value", FloatVar.CreateConstant(60)));
            }
            Wave(tree, content.Raider, 2, "SpawnRight", "SpawnLeft", "SpawnRight");
            Cleared(tree);
            Node<ShowTimer>(tree, null, ("_value", FloatVar.CreateConstant(0)));
            if (level.boss)
            {
                // Turning the Gate block off opens the way from x 12 to the arena. The camera then
                // goes to Arena, and the Chief appears at Boss (x 26), facing left.
                Node<ActivateBlock>(tree, null, ("_blockId", "Gate"), ("_active", false));
                Node<SetPositionCamera>(tree, null, ("_targetId", "Arena"));
                Node<Spawn>(tree, null, ("_person", content.Chief), ("_pointId", "Boss"), ("_groupId", 1), ("_personId", "Chief"),
                    ("_personDirection", Direction.Left), ("_spawnAnimation", true));
                // The "Chief" id given at spawn is the one that ShowPersonHp and the later
                // OnPersonDead look for.
                Node<ShowPersonHp>(tree, null, ("_personId", "Chief"));
                Node<Wait>(tree, null, ("_time", FloatVar.CreateConstant(2)));
                // After 2 seconds in the arena, the camera pans back to the hero at a maximum
                // speed of 10.
                FollowHero(tree, false);
                Node<OnPersonDead>(tree, null, ("_personId", "Chief"));
            }
            // Win is reached only after the waves are cleared and, in a boss level, after the
            // Chief's death.
            Node<Win>(tree, null);
        }

        // Waves of raiders without end, each stronger (the survival manager scales them) until the hero falls.
        private static void Survival(BehaviourTreeData tree, CombatContent content)
        {
            FollowHero(tree, true);
            Node<ShowCounter>(tree, null, ("_value", IntegerVar.CreateVariable("WaveNumber")));
            // The Repeat's times is a constant 1000. The nodes below are its children and make up
            // one wave.
            var waves = Node<Repeat>(tree, null, ("times", IntegerVar.CreateConstant(1000)));
            Node<Dialog>(tree, waves, ("_text", "Dialog/Survival/Wave"), ("_time", 1.5f));
            foreach (string point in new[] { "SpawnRight", "SpawnLeft", "SpawnRight" })
            {
                Node<Spawn>(tree, waves, ("_person", content.Raider), ("_pointId", point), ("_groupId", 1),
                    ("_personDirection", point == "SpawnLeft" ? Direction.Right : Direction.Left), ("_spawnAnimation", true));
            }
            // One wave ends when the check on group 1's living persons passes. NextWave then runs,
            // followed by a 1-second pause.
            Node<OnPersonCount>(tree, waves, ("_groupId", 1), ("_alive", true));
            Node<NextWave>(tree, waves);
            Node<Wait>(tree, waves, ("_time", FloatVar.CreateConstant(1)));
        }

        // The camera follows the hero: at once, or panning there (from the boss's arena).
        private static void FollowHero(BehaviourTreeData tree, bool immediately)
        {
            // An immediate follow passes -1 as the maximum speed. A panning follow passes 10.
            Node<SetPositionCamera>(tree, null, ("_targetType", CameraTargetType.Person), ("_targetId", "Player"), ("_attach", true),
                ("_immediately", immediately), ("_maxSpeed", immediately ? -1f : 10f));
        }

        private static void Say(BehaviourTreeData tree, string text, bool enemy)
        {
            // Enemy lines go on the right with no person id, and hero lines on the left with
            // "Player". The 2-second wait matches the line's 2-second time.
            Node<Dialog>(tree, null, ("_text", text), ("_time", 2f), ("_right", enemy), ("_personId", enemy ? "" : "Player"));
            Node<Wait>(tree, null, ("_time", FloatVar.CreateConstant(2)));
        }

        private static void Wave(BehaviourTreeData tree, PersonData enemy, int number, params string[] points)
        {
            // Sets the "Wave" variable that LevelLogic creates on the Main trigger and that
            // ShowCounter displays.
            Node<SetIntegerVariable>(tree, null, ("variable", IntegerVar.CreateVariable("Wave")), ("value", IntegerVar.CreateConstant(number)));
            foreach (string point in points)
            {
                // Raiders from SpawnLeft face right and all others face left, so each one faces
                // the middle. Only waves after the first use the spawn animation.
                Node<Spawn>(tree, null, ("_person", enemy), ("_pointId", point), ("_groupId", 1),
                    ("_personDirection", point == "SpawnLeft" ? Direction.Right : Direction.Left), ("_spawnAnimation", number > 1));
            }
        }

        private static void Cleared(BehaviourTreeData tree)
        {
            // The script stops here until the check on group 1, the enemies' group, passes.
            Node<OnPersonCount>(tree, null, ("_groupId", 1), ("_alive", true));
        }
    }
}
