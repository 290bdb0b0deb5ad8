namespace TorvaRio.DeadlyRage.Skills
{
    /// <summary>
    /// Makes the skill interruptible once its time since the cast reaches the interrupt time.
    /// </summary>
    public class CanInterruptProcess : IProcess
    {
        private readonly Skill _skill;
        private readonly float _interruptTime;
        private bool _done;

        public CanInterruptProcess(Skill skill, float interruptTime)
        {
            _skill = skill;
            _interruptTime = interruptTime;
        }

        public void Process(float deltaTime)
        {
            if (!_done && _skill.TotalTime >= _interruptTime)
            {
                _skill.IsInterruptible = true;
                _done = true;
            }
        }

        public void Stop()
        {
        }
    }
}
