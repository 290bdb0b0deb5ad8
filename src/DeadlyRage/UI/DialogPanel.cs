using System;
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// Speech panel, shown through a cut scene and, outside one, while a line is spoken. A line
	/// shows its portrait on the chosen side and its term, with the dialog keys that the fight sets
	/// (e.g. "{[wave]}"), and ends after its time, or at once on EndDialog; a time of zero or less
	/// waits for EndDialog. Each ended line raises OnEnd once.
	/// </summary>
	public class DialogPanel : MonoBehaviour
	{
		[SerializeField] private Image _leftIcon;
		[SerializeField] private Image _rightIcon;
		[SerializeField] private LocalizedText _text;

		private CanvasGroup _canvasGroup;
		private bool _hide = true;
		private bool _speaking;
		private float _timeLeft;

		public event Action OnEnd;

		public bool IsHide => _hide;

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			_canvasGroup.SetActive(false);
			Context.Instance.Get<IEventManager>().AddListener<SetDialogKeyEventData>(data => _text.SetParameterValue(data.key, data.value, true), true);
		}

		public void Dialog(DialogData data)
		{
			_leftIcon.enabled = !data.right;
			_rightIcon.enabled = data.right;
			(data.right ? _rightIcon : _leftIcon).sprite = data.icon;
			_text.Term = data.msg;

			_timeLeft = data.time;
			_speaking = true;
			_canvasGroup.SetActive(true);
		}

		private void Update()
		{
			if (!_speaking || _timeLeft <= 0)
			{
				return;
			}

			_timeLeft -= Time.deltaTime;

			if (_timeLeft <= 0)
			{
				EndDialog();
			}
		}

		public void EndDialog()
		{
			if (!_speaking)
			{
				return;
			}

			_speaking = false;
			_canvasGroup.SetActive(!_hide);
			OnEnd?.Invoke();
		}

		public void Show()
		{
			_hide = false;
			_canvasGroup.SetActive(true);
		}

		public void Hide()
		{
			_hide = true;
			_canvasGroup.SetActive(false);
		}
	}
}
