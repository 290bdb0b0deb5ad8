using UnityEngine;

namespace TorvaRio.DeadlyRage.Combat
{
    /// <summary>
    /// Keeps a Transform's last two fixed-step positions and draws it between them, so movement
    /// looks smooth when frames and fixed steps do not line up.
    /// </summary>
    public class InterpolatedTransform
    {
        private readonly Transform _transform;
        private Vector3 _previousPosition;
        private Vector3 _currentPosition;

        public InterpolatedTransform(Transform transform)
        {
            _transform = transform;
            _previousPosition = transform.position;
            _currentPosition = transform.position;
        }

        public void SaveState()
        {
            _previousPosition = _currentPosition;
            _currentPosition = _transform.position;
        }

        /// <summary>
        /// With the steps at x 1 and x 2, a factor of 0.25 draws the transform at x 1.25.
        /// </summary>
        public void Interpolate(float interpolationFactor)
        {
            _transform.position = _previousPosition + (_currentPosition - _previousPosition) * interpolationFactor;
        }

        public void ReturnNormalState()
        {
            _transform.position = _currentPosition;
        }
    }
}
