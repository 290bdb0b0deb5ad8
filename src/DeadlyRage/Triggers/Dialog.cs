/*
 * Behaviour-tree action that shows one dialog line through the combat cutscene manager. Init takes
 * the targets and cutscene managers from the context. Update picks the portrait, then packs the
 * serialized text, duration, side and skip message into a DialogData. It hands that over in a
 * single call and returns Success in the same tick.
 */
using System;
using TorvaRio.BehaviourTree;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Triggers
{
    [Serializable, NodeInfo(category = "Action/Triggers/", icon = "Dialog")]
    public class Dialog : ActionNode
    {
        [FormerlySerializedAs("text"), SerializeField]
        private string _text = String.Empty;

        [FormerlySerializedAs("personId"), SerializeField]
        private string _personId = String.Empty;

        [FormerlySerializedAs("time"), SerializeField]
        private float _time;
        
        [FormerlySerializedAs("right"), SerializeField]
        private bool _right;

        [FormerlySerializedAs("icon"), SerializeField]
        private Sprite _icon;

        [FormerlySerializedAs("skipMsg"), SerializeField]
        private string _skipMsg = String.Empty;

        private ITargetsManager _targetsManager;
        private ICombatCutsceneManager _combatCutsceneManager;

        public override string Name => $"{_text}, time {_time}";

        public override void Init(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            _combatCutsceneManager = context.Get<ICombatCutsceneManager>();
        }

        public override Status Update()
        {
            // The inspector sprite is only a fallback. A non-empty _personId replaces it with that
            // person's own icon.
            Sprite iconSprite = _icon;
            
            if (!string.IsNullOrEmpty(_personId)) {
                var person = _targetsManager.GetPerson(_personId);
                // A person id that names nobody is an Error. It does not silently fall back to
                // _icon.
                if (person == null) {
                    return Status.Error(id, $"Person({_personId}) not found");
                }
                iconSprite = person.Data.icon;
            }

            _combatCutsceneManager.Dialog(new DialogData {
                msg = _text,
                time = _time,
                right = _right,
                icon = iconSprite,
                skipMsg = _skipMsg
            });
            return Status.Success;
        }
    }
}
