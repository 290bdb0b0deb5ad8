using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace TorvaRio.DeadlyRage
{
    /// <summary>
    /// Reads the touches each frame and raises OnGesture: a short, nearly still touch is a Tap; a
    /// stroke longer than the swipe distance is a swipe along its main axis when the finger lifts;
    /// two or more fingers moving down together give one MultiSwipeDown. Distances are fractions of the screen height.
    /// Lives in a scene and registers itself with the context while it exists.
    /// </summary>
    public class GestureDetector : MonoBehaviour
    {
        [Serializable]
        public class GestureEvent : UnityEvent<Gesture> { }

        /// <summary>
        /// A finger that is down now.
        /// </summary>
        public class Finger
        {
            public int id;
            public Vector2 startPosition;
            public Vector2 position;
            public float startTime;
            public bool up;
            public bool seen;
            public bool used;
        }

        [SerializeField] private float _swipeDistance = 0.08f;
        [SerializeField] private float _tapDistance = 0.03f;
        [SerializeField] private float _tapTime = 0.3f;

        private readonly List<Finger> _fingers = new List<Finger>();

        public GestureEvent OnGesture { get; } = new GestureEvent();

        private void Awake()
        {
            Context.Instance.Set(this);
        }

        private void OnDestroy()
        {
            Context context = Context.Instance;
            if (context != null && context.GetOrNull<GestureDetector>() == this)
            {
                context.Remove(this);
            }
        }

        public Finger FindFinger(int id)
        {
            return _fingers.Find(finger => finger.id == id);
        }

        private void Update()
        {
            foreach (Finger finger in _fingers)
            {
                finger.seen = false;
            }

            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Finger finger = Track(touch.fingerId, touch.position);
                finger.up = touch.phase == TouchPhase.Ended;
                finger.seen = touch.phase != TouchPhase.Canceled;
            }

            DetectMultiSwipeDown();

            // A lifted finger gives its gesture; one that vanished or was cancelled gives none.
            foreach (Finger finger in _fingers)
            {
                if (finger.seen && finger.up && !finger.used)
                {
                    Classify(finger);
                }
            }
            _fingers.RemoveAll(finger => finger.up || !finger.seen);
        }

        private Finger Track(int id, Vector2 position)
        {
            Finger finger = FindFinger(id);
            if (finger == null)
            {
                finger = new Finger { id = id, startPosition = position, startTime = Time.unscaledTime };
                _fingers.Add(finger);
            }
            finger.position = position;
            return finger;
        }

        private void DetectMultiSwipeDown()
        {
            int count = 0;
            foreach (Finger finger in _fingers)
            {
                if (!finger.used && GetSwipe(finger) == GestureType.SwipeDown)
                {
                    count++;
                }
            }

            if (count < 2)
            {
                return;
            }

            foreach (Finger finger in _fingers)
            {
                if (!finger.used && GetSwipe(finger) == GestureType.SwipeDown)
                {
                    finger.used = true;
                }
            }
            Raise(GestureType.MultiSwipeDown);
        }

        private void Classify(Finger finger)
        {
            GestureType? swipe = GetSwipe(finger);
            if (swipe.HasValue)
            {
                Raise(swipe.Value);
            }
            else if ((finger.position - finger.startPosition).magnitude <= _tapDistance * Screen.height &&
                     Time.unscaledTime - finger.startTime <= _tapTime)
            {
                Raise(GestureType.Tap);
            }
        }

        /// <summary>
        /// The swipe the finger has drawn so far, or null while it is shorter than the swipe
        /// distance. Screen y grows upward.
        /// </summary>
        private GestureType? GetSwipe(Finger finger)
        {
            Vector2 delta = finger.position - finger.startPosition;
            if (delta.magnitude < _swipeDistance * Screen.height)
            {
                return null;
            }

            if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
            {
                return delta.x < 0 ? GestureType.SwipeLeft : GestureType.SwipeRight;
            }
            return delta.y < 0 ? GestureType.SwipeDown : GestureType.SwipeUp;
        }

        private void Raise(GestureType type)
        {
            OnGesture.Invoke(new Gesture { type = type });
        }
    }
}
