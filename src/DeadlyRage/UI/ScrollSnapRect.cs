using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	/// <summary>
	/// Horizontal paged list on the ScrollRect of the same object: every added element is one page
	/// of the element width, placed in the content by its layout. A drag snaps to the nearest page,
	/// and a change of page raises OnSelectionChange with the page index.
	/// </summary>
	public class ScrollSnapRect : MonoBehaviour, IEndDragHandler
	{
		[SerializeField] private SelectionChange _onSelectionChange = new SelectionChange();

		private readonly List<RectTransform> _elements = new List<RectTransform>();
		private RectTransform _content;
		private ObjectPool _objectPool;
		private int _page;

		public SelectionChange OnSelectionChange => _onSelectionChange;

		private float PageWidth => _elements.Count == 0 ? 0 : _elements[0].rect.width;

		public void Init()
		{
			_content = GetComponent<ScrollRect>().content;
			_objectPool = Context.Instance.Get<ObjectPool>();
		}

		public void AddElement(RectTransform element)
		{
			element.SetParent(_content, false);
			_elements.Add(element);
		}

		public void Build()
		{
			_content.sizeDelta = new Vector2(_elements.Count * PageWidth, _content.sizeDelta.y);
			SetPage(0);
		}

		/// <summary>
		/// The elements are pooled slots, so they go back to the pool.
		/// </summary>
		public void Clear()
		{
			foreach (RectTransform element in _elements)
			{
				_objectPool.Recycle(element.gameObject);
			}

			_elements.Clear();
		}

		public void SetPage(int index)
		{
			_content.anchoredPosition = new Vector2(-index * PageWidth, _content.anchoredPosition.y);

			if (index == _page)
			{
				return;
			}

			_page = index;
			_onSelectionChange.Invoke(index);
		}

		public void OnEndDrag(PointerEventData eventData)
		{
			int page = PageWidth > 0 ? Mathf.RoundToInt(-_content.anchoredPosition.x / PageWidth) : 0;
			SetPage(Mathf.Clamp(page, 0, Mathf.Max(_elements.Count - 1, 0)));
		}
	}
}
