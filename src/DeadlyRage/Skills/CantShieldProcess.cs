namespace TorvaRio.DeadlyRage.Skills
{
    /// <summary>
    /// Keeps the caster from shielding while the skill time lies in [startTime, endTime), and gives
    /// the shield back at the end or when the skill stops inside the window.
    /// </summary>
    public class CantShieldProcess : IProcess
    {
        private readonly Skill _skill;
        private readonly float _startTime;
        private readonly float _endTime;
        private bool _active;
        private bool _done;

        public CantShieldProcess(Skill skill, float startTime, float endTime)
        {
            _skill = skill;
            _startTime = startTime;
            _endTime = endTime;
        }

        public void Process(float deltaTime)
        {
            if (_done)
            {
                return;
            }

            float time = _skill.TotalTime;
            if (!_active && time >= _startTime && time < _endTime)
            {
                _skill.Source.CanShield = false;
                _active = true;
            }
            else if (time >= _endTime)
            {
                Stop();
                _done = true;
            }
        }

        public void Stop()
        {
            if (_active)
            {
                _skill.Source.CanShield = true;
                _active = false;
            }
        }
    }
}
