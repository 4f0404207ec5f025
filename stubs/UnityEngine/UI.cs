// Stand-in for Unity's UI modules: Canvas and CanvasGroup (UnityEngine.UIModule) and the UGUI
// components of UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, ScrollRect,
// GridLayoutGroup, CanvasScaler). No rendering and no layout pass: each component
// keeps its values so a caller can read them back; Button runs onClick on a click, ScrollRect moves
// its content on drag and scroll events as Unity's does (without elasticity or inertia).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_IgnoreParentGroups;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool ignoreParentGroups { get { return m_IgnoreParentGroups; } set { m_IgnoreParentGroups = value; } }
	}
}

namespace UnityEngine.UI
{
	[RequireComponent(typeof(RectTransform))]
	public abstract class Graphic : UIBehaviour
	{
		[SerializeField]
		protected Color m_Color = Color.white;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }
	}

	public class Image : Graphic
	{
		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : Graphic
	{
		[SerializeField]
		private Texture m_Texture;

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
	}

	public class Text : Graphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;

		public Text()
		{
			m_Color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);
		}

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour
	{
		[SerializeField]
		private bool m_Interactable = true;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		/// <summary>Interactable, and no CanvasGroup above it turns interaction off (up to one that ignores its parents).</summary>
		public virtual bool IsInteractable()
		{
			if (!m_Interactable)
			{
				return false;
			}
			for (Transform t = transform; t != null; t = t.parent)
			{
				foreach (CanvasGroup group in t.GetComponents<CanvasGroup>())
				{
					if (group.enabled && !group.interactable)
					{
						return false;
					}
					if (group.enabled && group.ignoreParentGroups)
					{
						return true;
					}
				}
			}
			return true;
		}

		/// <summary>A left press on an active, interactable selectable selects its object.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button == PointerEventData.InputButton.Left && IsActive() && IsInteractable() && EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(gameObject);
			}
		}
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>
		/// A left click (the press, which selects the object, and the release) on an active, interactable
		/// button runs onClick (persistent calls, then listeners).
		/// </summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			OnPointerDown(eventData);
			Press();
		}

		private void Press()
		{
			if (!IsActive() || !IsInteractable())
			{
				return;
			}
			m_OnClick.Invoke();
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private bool m_Horizontal = true;
		[SerializeField]
		private bool m_Vertical = true;
		[SerializeField]
		private float m_ScrollSensitivity = 1f;
		[SerializeField]
		private RectTransform m_Viewport;

		[NonSerialized]
		private Vector2 m_PointerStartLocalCursor;
		[NonSerialized]
		private Vector2 m_ContentStartPosition;
		[NonSerialized]
		private bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }

		/// <summary>Stand-in only: true between OnBeginDrag and OnEndDrag.</summary>
		public bool isDragging { get { return m_Dragging; } }

		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public float horizontalNormalizedPosition
		{
			set { SetNormalizedPosition(value, 0); }
		}

		public virtual void OnBeginDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left || !IsActive() || m_Content == null)
			{
				return;
			}
			m_PointerStartLocalCursor = ToLocal(eventData.position);
			m_ContentStartPosition = m_Content.anchoredPosition;
			m_Dragging = true;
		}

		/// <summary>Moves the content with the pointer from where the drag began, on the allowed axes.</summary>
		public virtual void OnDrag(PointerEventData eventData)
		{
			if (!m_Dragging || eventData.button != PointerEventData.InputButton.Left || !IsActive())
			{
				return;
			}
			Vector2 pointerDelta = ToLocal(eventData.position) - m_PointerStartLocalCursor;
			SetContentAnchoredPosition(m_ContentStartPosition + pointerDelta);
		}

		public virtual void OnEndDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Dragging = false;
		}

		/// <summary>Scrolls by scrollDelta (y inverted, as Unity's UI y points up) times the sensitivity.</summary>
		public virtual void OnScroll(PointerEventData data)
		{
			if (!IsActive() || m_Content == null)
			{
				return;
			}
			Vector2 delta = data.scrollDelta;
			delta.y *= -1;
			if (m_Vertical && !m_Horizontal)
			{
				if (Mathf.Abs(delta.x) > Mathf.Abs(delta.y))
				{
					delta.y = delta.x;
				}
				delta.x = 0;
			}
			if (m_Horizontal && !m_Vertical)
			{
				if (Mathf.Abs(delta.y) > Mathf.Abs(delta.x))
				{
					delta.x = delta.y;
				}
				delta.y = 0;
			}
			SetContentAnchoredPosition(m_Content.anchoredPosition + delta * m_ScrollSensitivity);
		}

		private Vector2 ToLocal(Vector2 screen)
		{
			Vector3 scale = viewRect.lossyScale;
			return new Vector2(scale.x == 0 ? screen.x : screen.x / scale.x, scale.y == 0 ? screen.y : screen.y / scale.y);
		}

		protected virtual void SetContentAnchoredPosition(Vector2 position)
		{
			Vector2 current = m_Content.anchoredPosition;
			if (!m_Horizontal)
			{
				position.x = current.x;
			}
			if (!m_Vertical)
			{
				position.y = current.y;
			}
			if (position.x != current.x || position.y != current.y)
			{
				m_Content.anchoredPosition = position;
			}
		}

		/// <summary>The view's and the content's extent along one axis, in the view's space (as Unity's bounds).</summary>
		private void GetBounds(int axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize)
		{
			Rect view = viewRect.rect;
			viewMin = axis == 0 ? view.xMin : view.yMin;
			viewSize = axis == 0 ? view.width : view.height;
			Rect rect = m_Content.rect;
			float pivot = axis == 0 ? m_Content.pivot.x : m_Content.pivot.y;
			float anchorMin = axis == 0 ? m_Content.anchorMin.x : m_Content.anchorMin.y;
			float anchorMax = axis == 0 ? m_Content.anchorMax.x : m_Content.anchorMax.y;
			float anchored = axis == 0 ? m_Content.anchoredPosition.x : m_Content.anchoredPosition.y;
			float scale = axis == 0 ? m_Content.localScale.x : m_Content.localScale.y;
			float pivotPosition = viewMin + (anchorMin + (anchorMax - anchorMin) * pivot) * viewSize + anchored;
			contentSize = (axis == 0 ? rect.width : rect.height) * scale;
			contentMin = pivotPosition - pivot * contentSize;
			// Content smaller than the view counts as the view's size, grown around its pivot.
			float excess = viewSize - contentSize;
			if (excess > 0)
			{
				contentMin -= excess * pivot;
				contentSize = viewSize;
			}
		}

		private void SetNormalizedPosition(float value, int axis)
		{
			if (m_Content == null)
			{
				return;
			}
			GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
			float hiddenLength = contentSize - viewSize;
			float contentBoundsMinPosition = viewMin - value * hiddenLength;
			Vector2 anchoredPosition = m_Content.anchoredPosition;
			float current = axis == 0 ? anchoredPosition.x : anchoredPosition.y;
			float newAnchoredPosition = current + contentBoundsMinPosition - contentMin;
			if (Mathf.Abs(current - newAnchoredPosition) > 0.01f)
			{
				if (axis == 0)
				{
					anchoredPosition.x = newAnchoredPosition;
				}
				else
				{
					anchoredPosition.y = newAnchoredPosition;
				}
				m_Content.anchoredPosition = anchoredPosition;
			}
		}
	}

	public class GridLayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;

		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
	}
}
