/*
 * Applies a buff once, after a delay, to every enemy around the effect's position. Create fills
 * the fields directly, and OnAttach fetches the targets manager from the Context and faces the
 * animation. OnUpdate waits until _totalTime reaches _actTime, then gives each enemy within _range
 * of the container X its own copy of _buff lasting _buffDuration. _phase moves to 1 after that
 * pass, so later updates do nothing and the buff is handed out once.
 */
using System.Collections.Generic;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Effects
{
    public class AreaAttachBuffEffect : Effect
    {
        #region Fields

        private float _range;

        private float _actTime;
        
        private Effect _buff;

        private float _buffDuration;

        private int _phase;
        private ITargetsManager _targetsManager;

        #endregion
        
        #region Methods

        public static AreaAttachBuffEffect Create(float time,
        AnimationObject animationObject, float range, float actTime, Effect buff, float buffDuration)
        {
            var retEffect = CreateInstance<AreaAttachBuffEffect>();
            retEffect.Name = "AreaAttachBuffEffect";
            retEffect.duration = time;
            retEffect.animationObject = animationObject;
            retEffect._actTime = actTime;
            retEffect._range = range;
            retEffect._buff = buff;
            retEffect._buffDuration = buffDuration;
            return retEffect;
        }

        protected override void OnAttach(Context context)
        {
            _targetsManager = context.Get<ITargetsManager>();
            // Flips the skeleton when the source stands at or to the right of the container; for
            // example, source at 5 and container at 3 flips it.
            animationObject.SkeletonAnimation.Skeleton.FlipX = _sourceInfo.sourcePosition >= _container.X;
        }

        protected override void OnUpdate(float deltaTime)
        {
            switch (_phase)
            {
                case 0:
                    if (_totalTime >= _actTime)
                    {
                        List<IPerson> persons = _targetsManager.GetEnemiesInZone(_container.X, _range, _sourceInfo.groupId);
                        ActionInfo action = new ActionInfo()
                        {
                            sourcePosition = _container.X,
                            sourceId = _sourceInfo.sourceId,
                            actionName = Name,
                            groupId = _sourceInfo.groupId
                        };
                        foreach (var t in persons)
                        {
                            // Copy gives each target a separate instance; the second argument is 0
                            // here, while ArrowEffect passes a random power.
                            t.AttachEffect(_buff.Copy(_buffDuration, 0), action);
                        }
                        _phase = 1;
                    }
                    break;
            }
        }

        protected override void OnDetach()
        {
            
        }

        #endregion
    }
}
