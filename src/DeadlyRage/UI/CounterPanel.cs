/*
 * Shows a counter bound to an integer source. Show binds a source, or hides the panel when the
 * source is null. Each Process call polls the source and rewrites the text only on a change. Init
 * must run first, since Show uses the cached CanvasGroup.
 */
using TorvaRio.DeadlyRage.Combat;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class CounterPanel : MonoBehaviour
	{
		[FormerlySerializedAs("countText")]
		[SerializeField] private Text _countText;
		[FormerlySerializedAs("image")]
		[SerializeField] private Image _image;
		private Utilities.IInteger _valueVar;
		private CanvasGroup _canvasGroup;
		private int _currentValue;
		
		public void Init()
		{
			_canvasGroup = GetComponent<CanvasGroup>();
		}
		
		public void Show(ShowCounterEventData data)
		{
			_valueVar = data.value;
			if (_valueVar != null)
			{
				_canvasGroup.alpha = 1;
				_canvasGroup.blocksRaycasts = true;
				
				if (data.icon != null)
				{
					_image.sprite = data.icon;
				}
				// Displays the last polled number, which may belong to a previous source until the
				// next Process call.
				_countText.text = _currentValue.ToString();
				gameObject.SetActive(true);
				return;
			}
			
			_canvasGroup.alpha = 0;
			_canvasGroup.blocksRaycasts = false;
			gameObject.SetActive(false);
		}
		
		public void Process()
		{
			if (_valueVar != null && _valueVar.Value != _currentValue)
			{
				_currentValue = _valueVar.Value;
				_countText.text = _currentValue.ToString();
			}
		}
	}
}
