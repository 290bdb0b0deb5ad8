/*
 * Keeps the world map's points in sync with level progress and turns a press on a point into a
 * SelectedLevelEventData event. The points come from context registration at load. InitMapNodes
 * runs at init and on every OnLevelsProgressChange, and the subscription is removed on unload.
 * SetScrollPosition scrolls the content horizontally to center the point of a given level, or the
 * rightmost point that has a current level.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Serialization;
using UnityEngine.UI;

namespace TorvaRio.DeadlyRage.UI
{
	public class MapWindow : WindowController
	{
		[FormerlySerializedAs("headerKey")]
		[SerializeField]
		private string _headerKey;
		
		[FormerlySerializedAs("mapScroll")]
		[SerializeField]
		private ScrollRect _mapScroll;
		
		private List<MapPoint> _mapNodes;

		private ILevelManager _levelManager;
		private IEventManager _eventManager;

		private RectTransform _rectTransform;

		protected override void OnLoad(Context context)
		{
			_mapNodes = context.RegisterGameObjectType<MapPoint>();
			_rectTransform = GetComponent<RectTransform>();
		}

		protected override void OnInit(Context context)
		{
			_levelManager = context.Get<ILevelManager>();
			_eventManager = context.Get<IEventManager>();
			
			InitMapNodes();

			foreach (MapPoint mapPoint in _mapNodes)
			{
				mapPoint.OnPress += OnMapNodePress;
			}

			_levelManager.OnLevelsProgressChange += InitMapNodes;
		}

		protected override void ShowAction()
		{
			_eventManager.TriggerEvent(new ChangeTopPanelInformation
			{
				header = _headerKey,
				
				heart = true,
				soulStone = true,
				gold = true
			});
		}

		protected override void OnUnload(Context context)
		{
			context.UnregisterGameObjectType<MapPoint>();

			// _levelManager is assigned only in OnInit, so unload can run before it exists.
			if (_levelManager != null)
			{
				_levelManager.OnLevelsProgressChange -= InitMapNodes;
			}
		}
		
		public void InitMapNodes()
		{
			foreach (MapPoint mapPoint in _mapNodes)
			{
				Level currentLevel = _levelManager.GetCurrentLevelOnPoint(mapPoint.name);
				mapPoint.Init(currentLevel);
			}
		}

		public void OnMapNodePress(Level level)
		{
			_eventManager.TriggerEvent(new SelectedLevelEventData
			{
				level = level
			});
		}

		public void SetScrollPosition(LevelData levelData)
		{
			MapPoint targetNode;

			if (levelData == null)
			{
				targetNode = GetLastMapNode();
			}
			else
			{
				targetNode = GetMapNode(levelData.mapPointName);
			}
			
			// When no point matches, the scroll position is left unchanged.
			if (targetNode == null)
			{
				return;
			}

			float width = _rectTransform.rect.width;
			
			RectTransform targetNodeTransform = targetNode.RectTransform;
			RectTransform contentTransform = _mapScroll.content;

			// Centers the node but keeps the content inside the view. With a view width of 1000
			// and a content width of 3000, node x 2000 gives -1500, node x 300 gives 200 clamped
			// to 0, and node x 2900 gives -2400 clamped to -2000.
			float x = Mathf.Clamp(width / 2 - targetNodeTransform.anchoredPosition.x, width - contentTransform.sizeDelta.x, 0);

			contentTransform.anchoredPosition = new Vector2(x, contentTransform.anchoredPosition.y);
		}

		/// <summary>
		/// Picks the point with the largest PositionX among those that have a current level;
		/// returns null if none do.
		/// </summary>
		private MapPoint GetLastMapNode()
		{
			MapPoint node = null;
			
			foreach (MapPoint mapPoint in _mapNodes)
			{
				Level currentLevel = _levelManager.GetCurrentLevelOnPoint(mapPoint.name);

				if (currentLevel != null)
				{
					if (node == null || mapPoint.PositionX > node.PositionX)
					{
						node = mapPoint;
					}
				}
			}

			return node;
		}

		private MapPoint GetMapNode(string mapPointName)
		{
			foreach (MapPoint mapPoint in _mapNodes)
			{
				if (mapPoint.name == mapPointName)
				{
					return mapPoint;
				}
			}

			return null;
		}
	}
}
