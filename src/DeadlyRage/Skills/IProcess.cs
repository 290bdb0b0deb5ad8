/*
 * Describes anything that is stepped by Process with a delta time and halted by Stop.
 */
namespace TorvaRio.DeadlyRage.Skills
{
    public interface IProcess {
        void Process(float deltaTime);
        void Stop();
    }
}
