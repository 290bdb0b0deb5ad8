using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.Combat
{
	/// <summary>
	/// Camera holding either a followed transform or a fixed target X, moving toward it each frame
	/// at no more than MaxSpeed (a negative speed is no limit), kept between the nearest active
	/// camera borders on its left and right.
	/// </summary>
	public class CombatCamera : MonoBehaviour
	{
		[FormerlySerializedAs("thisCamera")]
		[SerializeField] private Camera _thisCamera;

		private Animator _cameraAnimator;
		private Transform _thisTransform;

		private float _targetPositionX;
		private string _personId;

		private Transform _target;

		private float _maxSpeed = 20;
		private float _lastMove;

		public float X
		{
			get
			{
				return _thisTransform.position.x;
			}
			// The write goes through this.transform but the read uses the cached transform; both
			// are the same component after Load.
			set
			{
				Vector3 pos = _thisTransform.position;
				pos.x = value;
				this.transform.position = pos;
			}
		}

		public Transform Transform => _thisTransform;
		public Animator Animator => _cameraAnimator;
		public Camera Camera => _thisCamera;
		/// <summary>
		/// A followed target wins over the stored X.
		/// </summary>
		public float TargetPositionX => _target!=null?_target.position.x:_targetPositionX;
		public string PersonId => _personId;
		public float MaxSpeed => _maxSpeed;
		public Transform Target => _target;

		private void Awake()
		{
			Load(Context.Instance);
		}

		public void Load(Context context)
		{
			context.Add<CombatCamera>(this);
			_cameraAnimator = this.GetComponent<Animator>();
			_thisTransform = this.GetComponent<Transform>();
			// The start position is the target until something else is set, so the camera does not
			// drift on its first frame.
			_targetPositionX = this.transform.position.x;
		}

		private void OnDestroy()
		{
			Unload(Context.Instance);
		}

		public void Unload(Context context)
		{
			if(null==context)
			{
				return;
			}
			context.Remove<CombatCamera>(this);
		}

		private void LateUpdate()
		{
			float step = _maxSpeed < 0 ? float.MaxValue : _maxSpeed * Time.deltaTime;
			float x = X;
			X = Mathf.MoveTowards(x, BorderedX(TargetPositionX), step);
			if(X != x)
			{
				_lastMove = X - x;
			}
		}

		private float BorderedX(float targetX)
		{
			var borders = Context.Instance.GetGameObjectsOrNull<CameraBorder>();
			if(borders == null)
			{
				return targetX;
			}
			float left = float.MinValue;
			float right = float.MaxValue;
			foreach(CameraBorder border in borders)
			{
				if(!border.IsActive())
				{
					continue;
				}
				// A border the camera stands at lies on the side it last moved toward; before any
				// move it bounds neither side.
				float borderX = border.Position.x;
				float side = borderX == X ? _lastMove : borderX - X;
				if(side < 0)
				{
					left = Mathf.Max(left, borderX);
				}
				else if(side > 0)
				{
					right = Mathf.Min(right, borderX);
				}
			}
			return Mathf.Clamp(targetX, left, right);
		}

		public void Follow(Transform target)
		{
			_target = target;
		}

		/// <summary>
		/// Keeps the person id beside the transform so callers can tell whom the camera follows.
		/// </summary>
		public void Follow(IPerson target)
		{
			Follow(target.Transform);
			_personId = target.Id;
		}

		public void Unfollow()
		{
			// With no target there is nothing to change, so a fixed target X set earlier stays.
			if(_target == null)
			{
				return;
			}
			_personId = string.Empty;
			_target = null;
			// The camera stops where it is now rather than going back to an older set point.
			_targetPositionX = X;
		}

		public void SetTargetPosition(float positionX, bool immediately)
		{
			Unfollow();
			_targetPositionX = positionX;
			if(immediately)
			{
				X = positionX;
			}
		}

		public void SetMaxSpeed(float value)
		{
			_maxSpeed = value;
		}
	}
}
