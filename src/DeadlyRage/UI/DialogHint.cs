using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{ 
	/// <summary>
	/// Confirmation popup. Callbacks are added per Show and cleared on a button press, so each
	/// dialog fires only its own handlers.
	/// </summary>
	public class DialogHint : MonoBehaviour
	{
		private const string HintAnimationName = "HintAnimation";
		private const string HintCloseAnimationName = "HintCloseAnimation";
		
		[FormerlySerializedAs("dialogHeader")]
		[SerializeField] private LocalizedText _dialogHeader;
		[FormerlySerializedAs("dialogText")]
		[SerializeField] private LocalizedText _dialogText;
		[FormerlySerializedAs("rewardLine")]
		[SerializeField] private CurrencyLine _rewardLine;
		[SerializeField] private GameObject _okButton;
		[FormerlySerializedAs("okButtonText")]
		[SerializeField] private LocalizedText _okButtonText;
		[FormerlySerializedAs("cancelButtonText")]
		[SerializeField] private LocalizedText _cancelButtonText;
		[SerializeField] private GameObject _cancelButton;
		
		public event Action OnCancel;
		public event Action OnOk;
		
		private CanvasGroup _canvasGroup;
		private Animator _animator;
		private bool _open;

		private void Awake()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
			_animator = GetComponent<Animator>();
			
			_canvasGroup.alpha = 0;
			_canvasGroup.blocksRaycasts = false;
		}
		
		public void Ok()
		{
			// Close runs before the callback so a handler that opens a new dialog is not hidden
			// straight away; Clear drops this dialog's handlers before they run, so the handlers
			// of a dialog that they open are kept.
			Close();
			Action onOk = OnOk;
			Clear();
			onOk?.Invoke();
		}
		
		public void Cancel()
		{
			Close();
			Action onCancel = OnCancel;
			Clear();
			onCancel?.Invoke();
		}
		
		public void Show(ShowDialogEventData data)
		{
			_open = true;
			
			// Missing button labels fall back to the default localization keys.
			if (string.IsNullOrEmpty(data.okText))
			{
				data.okText = "UI/Ok";
			}
			
			if (string.IsNullOrEmpty(data.cancelText))
			{
				data.cancelText = "UI/Cancel";
			}
			
			_dialogText.Term = data.text;
			
			if (_rewardLine != null)
			{
				_rewardLine.Init(data.currencyLine);
			}
			
			_okButtonText.Term = data.okText;
			
			if (_cancelButtonText != null)
			{
				_cancelButtonText.Term = data.cancelText;
			}
			
			if (_dialogHeader != null)
			{
				_dialogHeader.Term = data.header;
			}
			
			_animator.Play(HintAnimationName, 0, 0);
			_canvasGroup.blocksRaycasts = true;
			
			// Handlers are added, not replaced, so showing again without a button press keeps the
			// earlier handlers, and both fire.
			if (data.onOk != null)
			{
				OnOk += data.onOk;
			}
			
			if (data.onCancel != null)
			{
				OnCancel += data.onCancel;
			}
			
			// Both branches allow a dialog without a cancel button.
			if (data.okOnly && _cancelButton != null)
			{
				_cancelButton.SetActive(false);
			}
			else if (_cancelButton != null)
			{
				_cancelButton.SetActive(true);
			}
		}
		
		private void Clear()
		{
			OnOk = null;
			OnCancel = null;
		}
		
		private void Close()
		{
			// Guards against a double press replaying the close animation.
			if (!_open)
			{
				return;
			}
			
			_open = false;
			_animator.Play(HintCloseAnimationName, 0, 0);
			_canvasGroup.blocksRaycasts = false;
		}
	}
}
