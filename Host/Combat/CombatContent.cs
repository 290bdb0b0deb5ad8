// What the fights need beyond the menu's content, made in code as the project's assets would be: the person prefabs
// (root: Person, PersonAI, VariablesStorage; child: SkeletonAnimation and PersonView) with their skeletons' animations,
// the heroes' skills bound to the controls, the enemies with their AI trees and the common AI states. It completes the
// heroes' persons and the common states of GameContent in place.
using System.Collections.Generic;
using System.Linq;
using Spine.Unity;
using TorvaRio;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage;
using TorvaRio.DeadlyRage.AI;
using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Skills;
using UnityEngine;
using static Host.Kit;
using Animation = Spine.Animation;

namespace Host
{
    /// <summary>
    /// Builds the fighting data at construction. It appends a fixed table of named, timed
    /// animations to the shared enemy skeleton and to each hero's skeleton, then attaches skill
    /// assets to the two heroes of GameContent and creates the Raider and Chief enemies. Hero and
    /// Enemy both finish in Complete, which sets the shared timings, a per-person fighter AI tree
    /// that casts the person's first skill, and a prefab. Every asset comes from GameContent's
    /// factory as a name plus field/value pairs. The order matters: the enemy skeleton must exist
    /// before Enemy runs, and the Chief's heavy and armour fields are changed after Enemy has
    /// returned it.
    /// </summary>
    public class CombatContent
    {
        // Every animation the persons, their skills and effects play, with its length in seconds.
        private static readonly (string Name, float Duration)[] Animations =
        {
            ("stand", 1f), ("move", 0.8f), ("damage_1", 0.3f), ("damage_2", 0.3f), ("shield", 0.3f), ("spawn", 1f), ("Drop", 0.5f),
            ("death", 1f), ("heavy_hit", 0.4f), ("attack_1", 0.5f), ("attack_2", 0.5f), ("attack_3", 0.6f), ("attack_move_1", 0.5f),
            ("attack_move_2", 0.5f), ("attack_move_3", 0.6f), ("combo", 0.6f), ("bash", 0.7f), ("crit", 0.5f), ("dash", 0.5f),
            ("strike", 0.8f), ("ult", 1f), ("drain", 0.8f), ("buff", 0.6f), ("vampirism", 1f), ("reborn_dead", 1.5f), ("reborn", 1f),
        };

        /// <summary>
        /// The shared GameContent. Every asset made here goes through its Asset method, and the
        /// heroes' persons and the common states it holds are changed in place.
        /// </summary>
        private readonly GameContent _content;
        /// <summary>
        /// One skeleton asset shared by both enemy types, so every enemy prefab points at the same
        /// asset and its animation table.
        /// </summary>
        private readonly SkeletonDataAsset _enemySkeleton;

        /// <summary>
        /// Set only in the constructor and read by LevelTrees, which spawns Raider in waves and
        /// Chief in the boss arena.
        /// </summary>
        public readonly PersonData Raider, Chief;

        public CombatContent(GameContent content)
        {
            _content = content;
            // This has to run before the Enemy calls below, because Complete hands _enemySkeleton
            // to PersonPrefab. It runs once here rather than once per enemy, since WithAnimations
            // appends the whole table on every call.
            _enemySkeleton = WithAnimations(Asset<SkeletonDataAsset>("EnemySkeleton"));

            // The Knight's skills in control order: 0 slash (the combo attack), 1 bash, 2 dash, 3
            // strike, 4 rage. Hero maps the fifth to control 5, giving 0,1,2,3,5. Set applies the
            // Combo fields to the slash asset. Bash, dash, strike and rage cost 25, 20, 40 and 100
            // fury, so each gets a SkillUI, and only the rage, being last, gets an ult icon.
            Hero(content.Knight, Set(Asset<PlayerSkill1>("KnightSlash", ("_duration", 0.6f), ("_damagePct", 100f)), Combo(1.8f, 10)),
                Asset<PlayerSkill2>("KnightBash", ("_duration", 0.8f), ("_damagePct", 150f), ("_costFury", 25), ("_interruptTime", 0.5f),
                    ("_canTurnTime", new Vector2(0, 0.1f)), ("_damageTime", 0.35f), ("_range", 2f), ("_pushDistance", new Vector2(2, 3)), ("_pushDuration", 0.4f),
                    ("_critChancePct", 20f), ("_critDamagePctMultiplier", 2f), ("_additionalAnimation", "crit"), ("_animationName", "bash")),
                Asset<PlayerSkill3>("KnightDash", ("_duration", 0.6f), ("_moveRange", 4f), ("_range", 1.5f), ("_damagePct", 80f), ("_vampirismHpPct", 2f),
                    ("_animationName", "dash"), ("_costFury", 20), ("_interruptTime", 0.4f), ("_moveTime", 0.3f)),
                Asset<PlayerSkill4>("KnightStrike", ("_costFury", 40), ("_duration", 1f), ("_interruptTime", 0.6f), ("_timeScale", 0.5f),
                    ("_moveRange", 2f), ("_stopRange", 1.2f), ("_damageTime", 0.4f), ("_range", 2f), ("_damagePct", 250f), ("_healHpPct", 5f),
                    ("_animationName", "strike"), ("_additionalAnimation", "")),
                Asset<PlayerSkill5>("KnightRage", ("_costFury", 100), ("_duration", 1.2f), ("_interruptTime", 0.8f), ("_animationName", "ult"),
                    ("_timeScale", 0.5f), ("_immortalEffect", Asset<ImmortalEffect>("RageImmortal")), ("_damageTime", 0.5f), ("_range", 6f),
                    ("_damagePct", 300f), ("_pushDistance", new Vector2(3, 4)), ("_pushDuration", 0.5f), ("_healHpPct", 10f)));

            // The Huntress has four skills: shot, drain, bloodlust and storm, on controls 0,1,2,5.
            // Her combo reaches 6 against the Knight's 1.8 and adds 8 fury against his 10. Storm
            // is last and costs 100, so it carries the ult icon.
            Hero(content.Huntress, Set(Asset<Player2Skill1>("HuntressShot", ("_duration", 0.5f), ("_damagePct", 90f)), Combo(6f, 8)),
                Asset<Player2Skill2>("HuntressDrain", ("_duration", 0.9f), ("_damagePct", 120f), ("_costFury", 30), ("_interruptTime", 0.5f),
                    ("_canTurnTime", new Vector2(0, 0.1f)), ("_animationName", "drain"), ("_damageTime", 0.3f), ("_range", 5f), ("_vampirismPct", 30f),
                    ("_dragStartTime", 0.4f), ("_dragToDistance", new Vector2(1, 1.5f)), ("_dragDuration", 0.3f)),
                Asset<Player2Skill5>("HuntressBloodlust", ("_duration", 0.8f), ("_vampirismStartTime", 0.3f), ("_vampirismTime", 5f),
                    ("_healPerDamage", 0.2f), ("_animationName", "buff"), ("_costFury", 20), ("_interruptTime", 0.5f), ("_vampirismAnimationName", "vampirism")),
                Asset<Player2Skill6>("HuntressStorm", ("_costFury", 100), ("_buffDuration", 6f), ("_healHpPct", 20f), ("_impactRange", 6f), ("_damagePct", 200f),
                    ("_buff", Asset<RegenerationEffect>("StormRegeneration", ("hpPeriod", 1f), ("hpValue", 3)))));

            // The Raider reuses the three-hit combo layout with range 1.6 and addFury 0.
            Skill strike = Set(Asset<PlayerSkill1>("RaiderStrike", ("_duration", 0.8f), ("_damagePct", 100f)), Combo(1.6f, 0));
            // 40 hp, 6 damage, speed 2.5, kill score 10. Its skill is a PlayerSkill1, so Enemy
            // passes reach 1 to the AI.
            Raider = Enemy("Raider", 40, 6, 2.5f, 10, strike);
            // The Chief's only skill sets no _costFury, unlike the heroes' bash.
            Skill smash = Asset<PlayerSkill2>("ChiefSmash", ("_duration", 1.2f), ("_interruptTime", 0.9f), ("_damageTime", 0.6f), ("_range", 2.2f),
                ("_damagePct", 180f), ("_pushDistance", new Vector2(2, 3)), ("_pushDuration", 0.4f), ("_animationName", "bash"));
            // Because smash is a PlayerSkill2, Enemy passes reach 1.5. The Chief's AI therefore
            // walks to within 1.5 of its target before casting.
            Chief = Enemy("Chief", 200, 12, 1.8f, 100, smash);
            Chief.heavy = true;
            Chief.heavyAnimation = "heavy_hit";
            // The chained assignment starts the armour at its maximum of 30.
            Chief.armor = Chief.armorMax = 30;

            // The states every person's AI gets besides its own (PersonAI adds them; it needs at least one).
            BehaviourTreeData common = content.Data.CommonStates;
            // A null parent makes Idle a top-level state of the common tree. The WaitAI below is
            // its child and waits 1 second.
            var idle = Node<TreeState>(common, null, ("_name", "Idle"), ("_normal", true));
            Node<WaitAI>(common, idle, ("_time", 1f));
        }

        /// <summary>
        /// Forwards to GameContent.Asset, so the assets made here come from the same factory as the
        /// menu's content, with the given name and field values.
        /// </summary>
        private T Asset<T>(string name, params (string, object)[] fields) where T : ScriptableObject => _content.Asset<T>(name, fields);

        // A three-hit combo (PlayerSkill1 and Player2Skill1 share these fields).
        private static (string, object)[] Combo(float range, int addFury)
        {
            // Entry i of these names, of the move names and of the three sounds belongs to hit i.
            // There are three of each, matching _comboSize 3.
            string[] names = { "attack_1", "attack_2", "attack_3" };
            return new (string, object)[]
            {
                ("_interruptTime", 0.3f), ("_canTurnTime", new Vector2(0, 0.1f)), ("_moveRange", 1.5f), ("_stopRange", 1.2f), ("_animationNames", names),
                ("_animationMoveNames", new[] { "attack_move_1", "attack_move_2", "attack_move_3" }), ("_sounds", new[] { Silence, Silence, Silence }),
                ("_crySounds", new[] { Silence }), ("_damageTime", 0.25f), ("_range", range), ("_addFury", addFury), ("_comboSize", 3),
                ("_comboDamagePctMultiplier", 1.5f), ("_comboAddFuryMultiplier", 1.5f), ("_comboAdditionalAnimation", "combo"),
            };
        }

        private static SkeletonDataAsset WithAnimations(SkeletonDataAsset asset)
        {
            // Appends straight to the skeleton data's own animation list. A second call on the
            // same asset would add every name again.
            List<Animation> animations = asset.GetSkeletonData(false).Animations;
            foreach (var (name, duration) in Animations)
            {
                // Each table entry becomes an animation with that name and length, so the names
                // the skills, effects and persons ask for exist on the skeleton.
                animations.Add(new Animation(name, duration));
            }
            return asset;
        }

        // Completes a hero's person with its skills: the first (the attack) and second on their controls, those after go to
        // side (A/D), down (S) and, the last, ult (R).
        private void Hero(HeroData hero, params Skill[] skills)
        {
            PersonData data = hero.Person;
            data.skills = skills.ToList();
            // Index i becomes control i, except that the last skill goes to 5 when there are more
            // than two. Knight, 5 skills: i=4 is last and above 1, giving [0,1,2,3,5]. Huntress, 4
            // skills: [0,1,2,5]. With two skills the second stays on 1, because i > 1 fails.
            data.skillControls = skills.Select((s, i) => i > 1 && i == skills.Length - 1 ? 5 : i).ToList();
            // The HUD marks the fury skills on the fury bar, the ult on its own panel.
            foreach (Skill skill in skills.Where(s => s.GetCostFury() > 0))
            {
                // ultIcon is filled only for the last skill in the list and is null on the others.
                // Skills with no fury cost get no SkillUI here.
                Set(skill, ("_skillUI", new SkillUI { icon = BlankSprite, ultIcon = skill == skills.Last() ? BlankSprite : null }));
            }
            // skills[0] is the attack the AI casts, so a hero needs at least one skill. The
            // heroes' AI stops at reach 1.2.
            Complete(data, WithAnimations(hero.Skeleton), skills[0], 1.2f);
            // Set after Complete, so each hero starts a fight with 20 fury.
            data.fury = 20;
        }

        private PersonData Enemy(string name, int hp, float damage, float speed, float killScore, Skill skill)
        {
            // The asset is named after the enemy. Complete builds "RaiderAI" or "ChiefAI" and the
            // prefab from that name.
            var data = Asset<PersonData>(name);
            // Health starts at its maximum.
            data.hp = data.hpMax = hp;
            data.damage = damage;
            data.moveSpeed = speed;
            data.killScore = killScore;
            data.width = 1;
            data.height = 2;
            data.skills = new List<Skill> { skill };
            data.skillControls = new List<int> { 0 };
            data.effects = new List<Effect>();
            data.animationNames = new StringStringEntry[0];
            data.defaultMixSkins = new List<string>();
            data.icon = BlankSprite;
            data.hitSounds = data.deadSounds = new[] { Silence };
            // Spawning (isSpawn) steps in from the edge while the spawn animation plays.
            data.spawnSpeed = new AnimationCurve(new Keyframe(0, 2), new Keyframe(1, 0));
            // The reach depends on the skill type. A PlayerSkill2 (the Chief's smash) gives 1.5;
            // anything else, such as the Raider's strike, gives 1.
            return Complete(data, _enemySkeleton, skill, skill is PlayerSkill2 ? 1.5f : 1f);
        }

        private PersonData Complete(PersonData data, SkeletonDataAsset skeleton, Skill attack, float reach)
        {
            // hitTime and shieldTime of 0.3 equal the lengths of the damage and shield animations.
            // spawnTime 1 equals the spawn animation, and deadTime 2 is twice the death animation.
            data.hitTime = 0.3f;
            data.shieldTime = 0.3f;
            data.deadTime = 2f;
            data.spawnTime = 1f;
            data.frontDeathAnimations = data.backDeathAnimations = new[] { "death" };
            // The tree is named after the person, for example "RaiderAI", and casts the given
            // attack.
            data.ai = FighterAI(data.name + "AI", attack, reach);
            // Built last, after every field is set, because the prefab's Person gets this data
            // object.
            data.prefab = PersonPrefab(data, skeleton);
            return data;
        }

        // "Default": pick the nearest enemy, walk up to it, strike, breathe; "TriggerMove": walk where a trigger says, then
        // back to the state before.
        private static BehaviourTreeData FighterAI(string name, Skill attack, float reach)
        {
            BehaviourTreeData tree = Tree(name);
            // The Default state runs its children in order: select, move, cast, wait.
            var fight = Node<TreeState>(tree, null, ("_name", "Default"), ("_normal", true));
            Node<SelectTarget>(tree, fight, ("_targetType", SelectTargetType.Enemy));
            // AllowLess with a constant distance of reach, so a person already closer than reach
            // does not need to walk.
            Node<MoveTo>(tree, fight, ("_targetType", BehaviorAITargetType.Target), ("_moveType", MoveToType.AllowLess), ("_distance", FloatVar.CreateConstant(reach)));
            // The skill object itself goes into _skillName, so the AI casts the same asset the
            // person holds in skills.
            Node<CastSkill>(tree, fight, ("_skillName", attack));
            Node<WaitAI>(tree, fight, ("_time", 0.5f));
            // TriggerMove has no _normal flag, unlike Default.
            var move = Node<TreeState>(tree, null, ("_name", "TriggerMove"));
            Node<TriggerMove>(tree, move);
            // PreviousStateName returns the AI to the state it left, for example Default, once the
            // trigger's move is done.
            Node<ChangeState>(tree, move, ("_stateName", PersonAI.PreviousStateName));
            return tree;
        }

        // The prefab's root holds the fighter's parts in their Awake order; the skeleton child shows it.
        private static GameObject PersonPrefab(PersonData data, SkeletonDataAsset skeleton)
        {
            GameObject root = Engine.CreatePrefab(data.name);
            root.AddComponent<VariablesStorage>();
            // Person is added after VariablesStorage and before PersonAI, following the Awake
            // order the comment above gives. It gets this PersonData in _data.
            Set(root.AddComponent<Person>(), ("_data", data));
            root.AddComponent<PersonAI>();
            GameObject body = Engine.CreatePrefab("Skeleton");
            // worldPositionStays false keeps the skeleton at the root's local origin.
            body.transform.SetParent(root.transform, false);
            // The skeleton asset is assigned before PersonView is added next to it.
            body.AddComponent<SkeletonAnimation>().skeletonDataAsset = skeleton;
            body.AddComponent<PersonView>();
            return root;
        }
    }
}
