using Spine;

namespace TorvaRio.DeadlyRage
{
	public static class SkeletonExtensions
	{
		/// <summary>
		/// Puts the named skin's attachments on top of the skin worn now, so equipment skins add up;
		/// where both have an attachment, the named skin's wins.
		/// </summary>
		public static void SetMixSkin(this Skeleton skeleton, string skinName)
		{
			var mix = new Skin(skinName);

			if (skeleton.Skin != null)
			{
				mix.AddSkin(skeleton.Skin);
			}

			mix.AddSkin(skeleton.Data.FindSkin(skinName));
			skeleton.SetSkin(mix);
			skeleton.SetSlotsToSetupPose();
		}
	}
}
