/*
 * Plays a decorative animation through a Unity Animator or, when the object has none, through a
 * Spine SkeletonAnimation and its MeshRenderer. Awake registers the component with the shared
 * Context, fetches the combat manager and picks the backend. Start pushes the serialized active
 * flag into that backend. Update then matches animation speed to the combat time scale each frame.
 */
using UnityEngine;
using UnityEngine.Serialization;
using Spine.Unity;

namespace TorvaRio.DeadlyRage.Combat
{
    public class AnimationDecoration : MonoBehaviour

    {

        [SerializeField][FormerlySerializedAs("ignoretimeScale")]
        bool _ignoreTimeScale;

        [SerializeField][FormerlySerializedAs("active")]
        bool _active = true;

        SkeletonAnimation _skeletonAnimation;
        Animator _animator;
        MeshRenderer _meshRenderer;

        ICombatManager _combatManager;

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                // Without an Animator, turning the component and renderer off stops both updating
                // and drawing; with one, the Animator's "Active" bool drives its state machine
                // instead.
                if (_animator == null)
                {
                    _skeletonAnimation.enabled = value;
                    _meshRenderer.enabled = value;
                } else
                {
                    _animator.SetBool("Active", value);
                }
            }
        }

        
        void Awake()

        {
            Load(Context.Instance);
        }

        void Load(Context context)
        {
            context.AddGameObject<AnimationDecoration>(this);
            _combatManager = context.Get<ICombatManager>();

            _animator = GetComponent<Animator>();
            // Spine components are fetched only when no Animator exists, so on the Animator path
            // they stay null.
            if (_animator == null)
            {
                _skeletonAnimation = GetComponent<SkeletonAnimation>();
                _meshRenderer = GetComponent<MeshRenderer>();
            }
        }

        private void OnDestroy()
        {
            Context.Instance.RemoveGameObject<AnimationDecoration>(this);
        }

        void Start()
        {
            // Start runs after Awake, so both backend references are already set when the property
            // applies the value.
            Active = _active;
        }

        public void SetAnimation(int track, string animationName, bool loop)

        {
            if (_animator != null)
            {
                // On this path the track and loop arguments are ignored.
                _animator.SetTrigger(animationName); //works if we were lazy about naming animationName and animator trigger
            } else
            {
                _skeletonAnimation.AnimationState.SetAnimation(track, animationName, loop);
            }
           
        }

        void Update()
        {
            if (_animator != null)
            {
                // For example, a TimeScale of 0.5 plays at half speed, while setting
                // _ignoreTimeScale keeps the speed at 1.
                _animator.speed = _ignoreTimeScale ? 1 : _combatManager.TimeScale;
            } else
            {
                _skeletonAnimation.timeScale = _ignoreTimeScale ? 1 : _combatManager.TimeScale;
            }
           
        }
    }
}
