using System;
using UnityEngine;

namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// Story text that rolls upward from where it is placed. Once it has risen by its own height
	/// plus its parent's, so the whole text has crossed the view, it stops and raises OnEnd.
	/// </summary>
	public class TextCarousel : MonoBehaviour
	{
		[SerializeField] private TextContainer _text;
		[SerializeField] private float _speed = 40f;

		private bool _run;
		private float _endY;

		public event Action OnEnd;

		public string Text
		{
			set => _text.Text = value;
		}

		public void Run()
		{
			var parent = (RectTransform)transform.parent;
			_endY = transform.localPosition.y + ((RectTransform)transform).rect.height + parent.rect.height;
			_run = true;
		}

		private void Update()
		{
			if (!_run)
			{
				return;
			}

			Vector3 position = transform.localPosition;
			position.y = Mathf.Min(position.y + _speed * Time.deltaTime, _endY);
			transform.localPosition = position;

			if (position.y >= _endY)
			{
				_run = false;
				OnEnd?.Invoke();
			}
		}
	}
}
