using System.Threading.Tasks;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// A running platform operation that coroutines poll until it completes; Task holds its
	/// result, or is null when there is no real task behind it.
	/// </summary>
	public interface IGameTask
	{
		Task Task { get; }
		bool IsCompleted { get; }
		bool IsFaulted { get; }
		bool IsCanceled { get; }
	}
}
