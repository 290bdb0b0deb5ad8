/*
 * Editor-created asset holding one character type's configuration: stats, skills, effects, AI
 * tree, control mapping, animations, sprites and sounds, split into Data, Graphics and Audio
 * inspector tabs. It also acts as an ITreeOwner. A behaviour tree user can take the tree from ai
 * and get this asset as its Unity object, but variable lookups are not supported and throw.
 */
using System;
using System.Collections.Generic;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Skills;
using Sirenix.OdinInspector;
using UnityEngine;
namespace TorvaRio.DeadlyRage
{
    [CreateAssetMenu(fileName = "PersonData",
        menuName = "Data/PersonData")]
    public class PersonData : ScriptableObject, ITreeOwner
    {
        private const string DataGroupName = "Data";
        private const string AudioGroupName = "Audio";
        private const string GraphicsGroupName = "Graphics";

        [TabGroup(DataGroupName)]
        public GameObject prefab;
        
        [TabGroup(DataGroupName)]
        public int hp;

        [TabGroup(DataGroupName)]
        public int hpMax;

        [TabGroup(DataGroupName)]
        public int fury;

        [TabGroup(DataGroupName)]
        public int furyMax;

        [TabGroup(GraphicsGroupName)]
        public int furyMarkerStep;

        [TabGroup(DataGroupName)]
        public int armor;

        [TabGroup(DataGroupName)]
        public int armorMax;

        [TabGroup(DataGroupName)]
        public float damage;

        [TabGroup(DataGroupName)]
        public float hitTime;
        
        [TabGroup(DataGroupName)]
        public bool heavy;

        /// <summary>
        /// Shown in the inspector only when heavy is set.
        /// </summary>
        [ShowIf("heavy", true)]
        [TabGroup(GraphicsGroupName)]
        public string heavyAnimation;

        
        [TabGroup(DataGroupName)]
        public float shieldTime;
        
        [TabGroup(DataGroupName)]
        public float moveSpeed;

        [TabGroup(DataGroupName)]
        public float killScore;

        [TabGroup(DataGroupName)]
        public BehaviourTreeData ai;

        [TabGroup(DataGroupName)]
        public List<Skill> skills;
        
        [TabGroup(DataGroupName)]
        public float width;

        [TabGroup(DataGroupName)]
        public float height;

        [TabGroup(DataGroupName)]
        public float deadTime;

        [TabGroup(DataGroupName)]
        public float spawnTime;

        [TabGroup(DataGroupName)]
        public AnimationCurve spawnSpeed;
        
        [TabGroup(DataGroupName)]
        public List<Effect> effects;
        
        /// <summary>
        /// Ordered control numbers; a number's position in this list is what GetControl returns.
        /// </summary>
        [TabGroup(DataGroupName)]
        public List<int> skillControls;

        /// <summary>
        /// New assets start with this enabled.
        /// </summary>
        [TabGroup(DataGroupName)]
        public bool canVampireFrom = true;
        
        
        /// <summary>
        /// Edited as a table in the inspector.
        /// </summary>
        [TableList]
        [TabGroup(GraphicsGroupName)]
        public StringStringEntry[] animationNames;

        [TabGroup(GraphicsGroupName)]
        public string[] frontDeathAnimations;

        [TabGroup(GraphicsGroupName)]
        public string[] backDeathAnimations;

        [TabGroup(GraphicsGroupName)]
        public List<string> defaultMixSkins;
        
        [TabGroup(GraphicsGroupName)]
        public Sprite shadowTexture;

        [TabGroup(GraphicsGroupName)]
        public Sprite icon;

        [TabGroup(AudioGroupName)]
        public AudioClip[] hitSounds;

        [TabGroup(AudioGroupName)]
        public AudioClip[] deadSounds;

        [TabGroup(AudioGroupName)]
        public AudioClip additionalSound;
        
        /// <summary>
        /// Returns the index of number in skillControls, or -1 when it is absent, and the first
        /// index when it appears twice. For example, [4, 7] gives GetControl(7) = 1.
        /// </summary>
        public int GetControl(int number) => skillControls.IndexOf(number);

        BehaviourTreeData ITreeOwner.TreeData => ai;
        UnityEngine.Object ITreeOwner.UnityObject => this;
        /// <summary>
        /// Throws NotSupportedException for any name and type, since this owner exposes no tree
        /// variables.
        /// </summary>
        T ITreeOwner.GetVariable<T>(string name)
        {
            throw new NotSupportedException();
        }
    }
}
