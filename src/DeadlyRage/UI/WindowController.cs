/*
 * Base class for windows. Awake registers the window with the shared Context and leaves it hidden.
 * Init runs OnInit once. Show and Close toggle visibility and call the ShowAction and CloseAction
 * hooks. Process calls UpdateState only while the window is open. Visibility uses the Canvas when
 * one is present, otherwise the CanvasGroup. OnDestroy unregisters and closes the window.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{
	public abstract class WindowController : MonoBehaviour
	{
		private CanvasGroup _canvasGroup;
		private Canvas _canvas;
		protected Animator _windowAnimator;

		protected bool _open;
		protected bool _init;

		protected bool _onCloseNotification = true;

		public bool Open => _open;
		public bool IsInit => _init;

		public event Action OnClose;

		private void Awake()
		{
			Load(Context.Instance);
		}
		
		public void Load(Context context)
		{
			context.AddGameObject(this);

			_canvasGroup = GetComponent<CanvasGroup>();
			_canvas = GetComponent<Canvas>();
			_windowAnimator = GetComponent<Animator>();
			
			OnLoad(context);
			
			Hide();
		}
		
		protected virtual void OnLoad(Context context)
		{

		}

		public void Init(Context context)
		{
			// A second Init call does nothing, so subscriptions made in a subclass's OnInit happen
			// only once.
			if(_init == true)
				return;

			_init = true;

			OnInit(context);
		}
		
		protected virtual void OnInit(Context context)
		{

		}

		public void Show()
		{
			// Show is ignored while already open, which keeps ShowAction subscriptions from being
			// added twice.
			if (_open)
				return;

			_open = true;

			Restore();
			ShowAction();
			
			if (_windowAnimator != null)
			{
				_windowAnimator.SetTrigger("Show");
			}
		}

		protected virtual void ShowAction()
		{

		}

		public void Process()
		{
			if(_open == false)
				return;

			UpdateState();
		}

		protected virtual void UpdateState()
		{

		}
		
		public virtual void Restore()
		{
			if (_canvas != null)
			{
				_canvas.enabled = true;
			}
			else
			{
				// Without a Canvas, a CanvasGroup component is required here.
				_canvasGroup.alpha = 1.0f;
				_canvasGroup.blocksRaycasts = true;
			}
		}

		public virtual void Hide()
		{
			if (_canvas != null)
			{
				_canvas.enabled = false;
			}
			else
			{
				_canvasGroup.alpha = 0.0f;
				_canvasGroup.blocksRaycasts = false;
			}
			
		}

		public void CloseWithoutNotification()
		{
			// Notification is suppressed for this single Close and re-enabled afterwards.
			_onCloseNotification = false;
			Close();
			_onCloseNotification = true;
		}

		public void Close()
		{
			if(_open == false)
				return;
			_open = false;

			Hide();
			CloseAction();

			if (_windowAnimator != null)
			{
				_windowAnimator.SetTrigger("Close");
			}
			
			if (_onCloseNotification)
			{
				OnClose?.Invoke();
			}
		}

		protected virtual void CloseAction()
		{
			
		}

		private void OnDestroy()
		{
			Unload(Context.Instance);
		}
		
		public void Unload(Context context)
		{
			if (context == null)
				return;

			context.RemoveGameObject(this);

			OnUnload(context);
			// OnClose is cleared before Close, so destruction never notifies listeners; a null
			// context skips unloading entirely.
			OnClose = null;

			Close();
		}

		protected virtual void OnUnload(Context context)
		{

		}
	}
}
