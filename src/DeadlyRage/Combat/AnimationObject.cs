/*
 * Drives a Spine SkeletonAnimation that rides on a skeleton slot. Init stores the slot and fetches
 * the SkeletonAnimation component, and the other methods use that component, so Init must run
 * first. RunAnimations starts the configured names on track 0, and SetAnimation plays one name
 * once by its index. While a slot is set, each LateUpdate moves the object to the slot's bone and
 * copies the slot's alpha.
 */
using Spine.Unity;
using UnityEngine;
using Spine;
using UnityEngine.Serialization;
using TorvaRio.Utilities;
using TorvaRio.DeadlyRage;

namespace TorvaRio.DeadlyRage.Combat
{
	public class AnimationObject : MonoBehaviour
	{
		/// <summary>
		/// Animation name index of each stage: Up plays once, Idle loops, Down ends.
		/// </summary>
		public enum AnimationType
		{
			Up,
			Idle,
			Down
		}

		[FormerlySerializedAs("animationNames")]
		[SerializeField] private string[] _animationNames;
		[FormerlySerializedAs("slotName")]
		[SerializeField] private string _slotName;

		private Slot _slot;
		private SkeletonAnimation _skeletonAnimation;

		public string[] AnimationNames => _animationNames;
		public string SlotName => _slotName;
		public SkeletonAnimation SkeletonAnimation => _skeletonAnimation;

		public void Init(Slot slot)
		{
			_slot = slot;
			_skeletonAnimation = this.GetComponent<SkeletonAnimation>();
		}

		public void RunAnimations()
		{
			if(!ArrayUtils.IsNullOrEmpty(_animationNames))
			{
				// A single name loops. With two or more, the first plays once and the second is
				// queued to loop right after it; later names are reached only through
				// SetAnimation.
				if(_animationNames.Length==1)
				{
					_skeletonAnimation.AnimationState.SetAnimation(0, _animationNames[0], true);
				}
				else
				{
					_skeletonAnimation.AnimationState.SetAnimation(0, _animationNames[0], false);
					_skeletonAnimation.AnimationState.AddAnimation(0, _animationNames[1], true, 0f);
				}
				// Advancing by zero seconds applies the new track state at once instead of waiting
				// for the next frame's update.
				_skeletonAnimation.Update(0);
			}
		}
		
		public void SetAnimation(int index)
		{
			// An index at or past the array length is ignored.
			if(index<_animationNames.Length)
			{
				_skeletonAnimation.AnimationState.SetAnimation(0, _animationNames[index], false);
			}
		}

		public void SetAnimation(AnimationType type) => SetAnimation((int)type);

		/// <summary>
		/// The enum's integer value is used as the index, just as with AnimationType.
		/// </summary>
		public void SetAnimation(MotionType type) => SetAnimation((int)type);

		public void LateUpdate()
		{
			if(_slot!=null)
			{
				Bone bone = _slot.Bone;
				// The bone's world coordinates are written into localPosition, and z keeps its
				// current value.
				this.transform.localPosition = new Vector3(bone.WorldX, bone.WorldY, this.transform.localPosition.z);
				_skeletonAnimation.Skeleton.A = _slot.A;
			}
		}
	}
}
