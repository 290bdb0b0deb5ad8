using System;

namespace TorvaRio.DeadlyRage
{
	/// <summary>
	/// The platform with a Google Play Games account that the player can link or unlink.
	/// </summary>
	public interface IAndroidPlatformManager : IPlatformManager
	{
		bool IsAuthenticatedGoogle { get; }
		void ChangeAuthenticateGoogleState(Action<bool> callback);
	}
}
