using UnityEngine;

namespace TorvaRio.DeadlyRage.Skills
{
    /// <summary>
    /// Lets the caster turn while the skill time lies in [window.x, window.y).
    /// </summary>
    public class CanTurnProcess : IProcess
    {
        private readonly Skill _skill;
        private readonly Vector2 _window;

        public CanTurnProcess(Skill skill, Vector2 window)
        {
            _skill = skill;
            _window = window;
        }

        public void Process(float deltaTime)
        {
            _skill.CanTurn = _skill.TotalTime >= _window.x && _skill.TotalTime < _window.y;
        }

        public void Stop()
        {
            _skill.CanTurn = false;
        }
    }
}
