namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// Starts the game. Callers only look it up; its work runs when it initialises.
	/// </summary>
	public interface IStartUpManager
	{
	}
}
