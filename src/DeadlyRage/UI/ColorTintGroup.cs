/*
 * Multiplies the colors of the CanvasRenderers under its GameObject by the tint material's color
 * while the group's effective tint is on, and restores the saved colors when it turns off. Each
 * group links to the nearest group above it. Unless a group ignores its parent, its effective tint
 * is the parent's. A change cascades down through _childrenGroups via UpdateTint and
 * OnParentChange. Renderers under a nested group are left to that group. While tinted, LateUpdate
 * reapplies the tint whenever something else has overwritten a renderer's color.
 */
using System.Collections.Generic;
using TorvaRio.Utilities;
using UnityEngine;
using UnityEngine.Serialization;

namespace TorvaRio.DeadlyRage.UI
{
	public class ColorTintGroup : MonoBehaviour
	{
		/// <summary>
		/// Per-renderer record; it is a struct, so a copy taken from _elements must be written back
		/// into the list after changing it.
		/// </summary>
		private struct ColorTintElement
		{
			public CanvasRenderer renderer;
			public Color originColor;
			public Color currentColor;
		}
		
		[FormerlySerializedAs("newMaterial")]
		[FormerlySerializedAs("tintMaterial")]
		[SerializeField] private Material _tintMaterial;
		
		[FormerlySerializedAs("ignoreParentGroup")]
		[SerializeField] private bool _ignoreParentGroup;
		[Sirenix.OdinInspector.ShowInInspector, Sirenix.OdinInspector.ReadOnly]
		private bool _tint;
		
		private ColorTintGroup _parent;
		/// <summary>
		/// Transform parent seen at the last lookup; GetCurrentParent skips the search while
		/// transform.parent still equals it.
		/// </summary>
		private Transform _parentTransform;
		private List<ColorTintGroup> _childrenGroups = new List<ColorTintGroup>();
		private List<ColorTintElement> _elements = new List<ColorTintElement>();
		
		[Sirenix.OdinInspector.ShowInInspector, Sirenix.OdinInspector.ReadOnly]
		private bool _colorApply;
		
		public bool Tint
		{
			// The group's own flag is used when it ignores its parent or has none; otherwise the
			// parent's effective value is taken, resolved up the chain.
			private get
			{
				if (_ignoreParentGroup)
				{
					return _tint;
				}		
						
				if (_parent == null)
				{
					return _tint;
				}
				
				return _parent.Tint;
			}
			set
			{
				if (value == _tint)
				{
					return;
				}
				
				// Effective values are compared before and after, since a group that follows its
				// parent keeps the parent's value whatever _tint holds, and then nothing needs
				// redrawing.
				var oldTint = Tint;
				_tint = value;
				if (oldTint != Tint && isActiveAndEnabled)
				{
					UpdateTint();
				}
			}	
		}
		
		public bool IgnoreParentGroup
		{
			get => _ignoreParentGroup;
			set
			{
				if (value == _ignoreParentGroup)
				{
					return;
				}
				
				var oldTint = Tint;
				_ignoreParentGroup = value;
				
				if (oldTint != Tint)
				{
					UpdateTint();
				}
			}
		}
		
		private void UpdateTint()
		{
			if (Tint)
			{
				ApplyTint();
			}
			else
			{
				RemoveTint();
			}
			
			// Children that follow this group inherit its new value, so each is told to refresh;
			// those ignoring their parent skip it in OnParentChange.
			for (var i = 0; i < _childrenGroups.Count; i++)
			{
				_childrenGroups[i].OnParentChange();
			}
		}
		
		private void OnParentChange()
		{
			if (!_ignoreParentGroup)
			{
				UpdateTint();
			}
		}

		/// <summary>
		/// Update sprites/graphics that tinted for this tint group
		/// </summary>
		public void UpdateGraphics()
		{
			// Removes the tint before scanning so the saved original colors are not tinted ones.
			if (Tint)
			{
				RemoveTint();
			}
			
			_elements.Clear();
			FindGraphic(gameObject);
			
			if (Tint)
			{
				ApplyTint();
			}
		}
		
		private void OnTransformParentChanged()
		{
			if (!enabled)
			{
				return;
			}
			
			UpdateParent(false);
		}

		private void LateUpdate()
		{
			//Unity constantly resets graphics color to its start value, so the tint is reapplied here
			if (_colorApply)
			{
				// Trace with a 0.5 grey tint: a white origin gives a current color of 0.5 grey. If
				// the renderer reads white again, only the tinted color is rewritten. If it reads
				// red, red becomes the new origin and 0.5 red the current color.
				for (var i = 0; i < _elements.Count; i++)
				{
					var element = _elements[i];
					var canvasRenderer = element.renderer;
					var value = canvasRenderer.GetColor();
					
					if (!value.RGBEquals(element.currentColor))
					{
						if (!value.RGBEquals(element.originColor))
						{
							element.originColor = value.ToRGB();
							element.currentColor = element.originColor * _tintMaterial.color;
							_elements[i] = element;
						}
						
						canvasRenderer.SetColorRGB(element.currentColor);
					}
				}
			}
		}
		
		private void UpdateParent(bool init)
		{
			var parent = GetCurrentParent();
			if (parent != _parent)
			{
				if (_parent != null)
				{
					_parent._childrenGroups.Remove(this);
				}

				// Tint still reflects the old parent here, while the check after the switch reads
				// the new one, so moving from a tinted to an untinted parent ends with the tint
				// removed. In init mode OnEnable applies the tint itself.
				if (!init && !_ignoreParentGroup && Tint)
				{
					RemoveTint();
				}

				_parent = parent;
				if (parent != null)
				{
					_parent._childrenGroups.Add(this);
				}
				
				if (!init && !_ignoreParentGroup && Tint)
				{
					ApplyTint();
				}
			}
		}
		
		private ColorTintGroup GetCurrentParent()
		{
			if (_parentTransform != transform.parent)
			{
				_parentTransform = transform.parent;
				
				if (_parentTransform != null)
				{
					return _parentTransform.GetComponentInParent<ColorTintGroup>();
				}
				
				return null;
			}
			
			return _parent;
		}
		
		private void Awake()
		{
			FindGraphic(gameObject);
		}
		
		private void OnEnable()
		{
			UpdateParent(true);
			if (Tint)
			{
				ApplyTint();
			}
		}
		
		private void OnDisable()
		{
			if (_colorApply)
			{
				RemoveTint();
			}
			
			if (_parent != null)
			{
				_parent._childrenGroups.Remove(this);
				_parent = null;
				_parentTransform = null;
			}
		}
		
		private void FindGraphic(GameObject gameObject)
		{
			// Recursion stops at another group, leaving that subtree to it.
			var group = gameObject.GetComponent<ColorTintGroup>();
			if (group != null && group != this)
			{
				return;
			}
			
			var renderers = gameObject.GetComponents<CanvasRenderer>();
			foreach (var canvasRenderer in renderers)
			{
				_elements.Add(new ColorTintElement { renderer = canvasRenderer });
			}
			
			for (var i = 0; i < gameObject.transform.childCount; i++)
			{
				FindGraphic(gameObject.transform.GetChild(i).gameObject);
			}
		}
		
		private void ApplyTint()
		{
			// A second apply would save already tinted colors as originals, so it throws with the
			// object's name instead.
			if (_colorApply)
			{
				throw new System.SystemException(name);
			}
			
			_colorApply = true;
			for (var i = 0; i < _elements.Count; i++)
			{
				var element = _elements[i];
				var canvasRenderer = element.renderer;
				element.originColor = canvasRenderer.GetColor().ToRGB();
				element.currentColor = element.originColor * _tintMaterial.color;
				canvasRenderer.SetColorRGB(element.currentColor);
				_elements[i] = element;
			}
		}
		
		private void RemoveTint()
		{
			if (!_colorApply)
			{
				return;
			}
			
			_colorApply = false;
			for (var i = 0; i < _elements.Count; i++)
			{
				var element = _elements[i];
				element.renderer.SetColorRGB(element.originColor);
			}
		}
	}
}
