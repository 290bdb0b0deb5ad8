/*
 * A block that registers itself in the Context's Block list on Awake and leaves it on destroy.
 * Other code asks IsAffect whether the block applies to a given group id and person tag, and reads
 * the side flags and position.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat
{
	public class Block : MonoBehaviour
	{
		[FormerlySerializedAs("groupId")]
		[SerializeField] private int _groupId;
		[FormerlySerializedAs("groupIds")]
		[SerializeField] private int[] _groupIds;
		[FormerlySerializedAs("personTag")]
		[SerializeField] private string _personTag;
		[FormerlySerializedAs("active")]
		[SerializeField] private bool _active = true;
		[FormerlySerializedAs("leftBlock")]
		[SerializeField] private bool _leftBlock = true;
		[FormerlySerializedAs("rightBlock")]
		[SerializeField] private bool _rightBlock = true;

		public Vector2 Position => transform.position;
		public bool LeftBlock => _leftBlock;
		public bool RightBlock => _rightBlock;
		public int GroupId => _groupId;

		private void Awake()
		{
			Load(Context.Instance);
		}

		private void OnDestroy()
		{
			Unload(Context.Instance);
		}

		public void Load(Context context)
		{
			context.AddGameObject<Block>(this);
		}

		public void Unload(Context context)
		{
			// The context may already be gone when the object is destroyed, so the removal is
			// skipped.
			if(null==context)
			{
				return;
			}
			context.RemoveGameObject<Block>(this);
		}

		public void SetActive(bool active)
		{
			_active = active;
		}

		public bool IsActive()
		{
			return _active;
		}

		/// <param name="groupId">-1 - all objects</param>
		public bool IsAffect(int groupId, string tag)
		{
			if(!_active)
			{
				return false;
			}
			// A non-empty person tag overrides all group matching: only that exact tag matches,
			// whatever the group id is.
			if(_personTag!=string.Empty)
			{
				return _personTag==tag;
			}
			// A group id of -1 matches any active, untagged block.
			if(-1==groupId)
			{
				return true;
			}
			// A non-empty id list takes the place of the single group id, and a -1 entry matches
			// every group. For example, ids {2, 5} give true for group 5 and false for group 3.
			if(_groupIds.Length!=0)
			{
				for(int i = 0; i < _groupIds.Length; i++)
				{
					int id = _groupIds[i];
					if(-1==id || id==groupId)
					{
						return true;
					}
				}
				return false;
			}
			return -1==_groupId || _groupId==groupId;
		}

		private void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "Block.png", true);
		}
	}
}
