using TorvaRio.DeadlyRage.Combat;
using TorvaRio.DeadlyRage.Combat.Managers;
using TorvaRio.DeadlyRage.Effects;
using UnityEngine;

namespace TorvaRio.DeadlyRage.Skills
{
    /// <summary>
    /// Moves the caster toward the nearest enemy ahead, by at most moveDistance and no closer than
    /// stopRange, so that it arrives when the skill time reaches moveTime. The move stops early once
    /// the enemy is within stopRange. With checkCanMove the process itself skips the move for a
    /// caster that is banned from moving; callers passing false have checked that already.
    /// </summary>
    public class MoveToEnemyProcess : IProcess
    {
        private readonly Skill _skill;
        private readonly float _stopRange;
        private readonly float _moveTime;
        private IPerson _enemy;
        private MoveEffect _moveEffect;

        public MoveToEnemyProcess(Skill skill, float stopRange, float moveDistance, float moveTime, ITargetsManager targetsManager, bool checkCanMove = false)
        {
            _skill = skill;
            _stopRange = stopRange;
            _moveTime = moveTime;

            IPerson source = skill.Source;
            float duration = moveTime - skill.TotalTime;
            if (duration <= 0 || checkCanMove && source.BanMove)
            {
                return;
            }

            _enemy = GetEnemy(targetsManager, source);
            if (_enemy == null)
            {
                return;
            }

            float distance = Mathf.Min(moveDistance, GetDistance(source, _enemy) - stopRange);
            if (distance > 0)
            {
                _moveEffect = MoveEffect.Create(-1, distance / duration * source.Direction.GetInt());
                source.AttachEffect(_moveEffect, skill.ActionInfo);
            }
        }

        /// <summary>
        /// True when an enemy stands ahead of the person, beyond stopRange.
        /// </summary>
        public static bool IsNeedToMove(ITargetsManager targetsManager, IPerson person, float stopRange)
        {
            IPerson enemy = GetEnemy(targetsManager, person);
            return enemy != null && GetDistance(person, enemy) > stopRange;
        }

        public void Process(float deltaTime)
        {
            if (_moveEffect == null)
            {
                return;
            }

            if (_skill.TotalTime >= _moveTime || _enemy.IsDead() || GetDistance(_skill.Source, _enemy) <= _stopRange)
            {
                Stop();
            }
        }

        public void Stop()
        {
            if (_moveEffect != null)
            {
                _moveEffect.Dispel();
                _moveEffect = null;
            }
        }

        private static IPerson GetEnemy(ITargetsManager targetsManager, IPerson person)
        {
            // A range of 0 has no limit.
            return targetsManager.GetEnemyInDirection(person.Position.x, person.Direction, 0, person.GroupId);
        }

        private static float GetDistance(IPerson person, IPerson enemy)
        {
            return TargetsManager.GetDistance(person.Position.x, person.Direction, enemy, true);
        }
    }
}
