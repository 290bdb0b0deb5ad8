/*
 * Applies a copy of one buff to every person matching _targetType in a zone around the source, at
 * a set moment of a timed cast. OnInit takes the ITargetsManager from the context, and OnUpdate
 * needs it for the zone query. The first update starts the animation and the CanInterruptProcess.
 * The query and the buff attachment happen once, when _totalTime reaches _actTime, and the skill
 * then waits for _duration.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Effects;
using TorvaRio.DeadlyRage.Combat;
using Sirenix.OdinInspector;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Skills
{
    [CreateAssetMenu(fileName = "AttachBuffMassSkill", menuName = "Data/Skill/AttachBuffMassSkill")]
    public class AttachBuffMassSkill : Skill
    {
        /// <summary>
        /// True passes the source's Direction to GetPersonsInDirectionZone, and false calls
        /// GetPersonsInZone without it. Both use the same _range, group, target type and source Id.
        /// </summary>
        [FormerlySerializedAs("directionRange")] [SerializeField] private bool _directionRange = true;
        [FormerlySerializedAs("targetType")] [SerializeField] private PersonSelectType _targetType;
        [FormerlySerializedAs("duration")] [SerializeField] private float _duration;
        [FormerlySerializedAs("range")] [SerializeField] private float _range;
        [FormerlySerializedAs("actTime")] [SerializeField] private float _actTime;
        [FormerlySerializedAs("animationName")] [SerializeField] private string _animationName;
        [FormerlySerializedAs("interruptTime")] [SerializeField] private float _interruptTime;
        [FormerlySerializedAs("buff")] [SerializeField, Required] private Effect _buff;
        [FormerlySerializedAs("buffDuration")] [SerializeField] private float _buffDuration;
        private Combat.ITargetsManager _targetsManager;

        protected override void OnInit(Context context)
        {
            _targetsManager=context.Get<Combat.ITargetsManager>();
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                    case 1:
                        IsInterruptible = false;
                        AddProcess(new CanInterruptProcess(this, _interruptTime));
                        _source.View.SetAnimation(_animationName);
                        _phase++;
                        break;
                    case 2:
                        if (_totalTime >= _actTime)
                        {
                            List<IPerson> persons;
                            if (_directionRange)
                                persons = _targetsManager.GetPersonsInDirectionZone(_source.Position.x, 
                                    _source.Direction,
                                    _range, 
                                    _source.GroupId, 
                                    _targetType,
                                    _source.Id);
                            else
                                persons = _targetsManager.GetPersonsInZone(_source.Position.x,
                                    _range,
                                    _source.GroupId,
                                    _targetType,
                                    _source.Id);
                            foreach (var person in persons)
                            {
                                // Each target gets its own result of _buff.Copy with
                                // _buffDuration, not the _buff asset itself. An empty zone
                                // attaches nothing, but the phase still advances.
                                var copyEffect = _buff.Copy(_buffDuration,0);
                                person.AttachEffect(copyEffect,ActionInfo);
                            }

                            // Advancing here means the zone is queried only once, so a person
                            // entering it after _actTime gets no buff.
                            _phase++;
                        }
                        break;
                    case 3:
                        if (_totalTime >= _duration) _phase = -1;
                        break;
            }
        }
    }
}
