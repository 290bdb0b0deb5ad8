namespace TorvaRio
{
	/// <summary>
	/// Lifecycle that GameManager drives for every registered manager: Init once, LoadingFinish
	/// after each scene load, then the per-frame loops.
	/// </summary>
	public interface IManager
	{
		bool IsInit { get; }
		void Init(Context context);
		void LoadingFinish(Context context);
		void StartProcess();
		void FixedProcess();
		void LateFixedProcess();
		void Process();
		void LateProcess();
	}
}
