// Stand-in for Unity's UI modules: Canvas and CanvasGroup (UnityEngine.UIModule) and the UGUI
// components of UnityEngine.UI (Graphic, Image, RawImage, Text, Selectable, Button, ScrollRect,
// GridLayoutGroup, CanvasScaler, GraphicRaycaster). No rendering and no layout pass: each component
// keeps its values so a caller can read them back; Button runs onClick on a click, ScrollRect moves
// its content on drag and scroll events as Unity's does (without elasticity or inertia).
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine
{
	public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

	[RequireComponent(typeof(RectTransform))]
	public class Canvas : Behaviour
	{
		[SerializeField]
		private RenderMode m_RenderMode = RenderMode.ScreenSpaceOverlay;
		[SerializeField]
		private int m_SortingOrder;
		[SerializeField]
		private bool m_OverrideSorting;
		[SerializeField]
		private float m_ScaleFactor = 1f;

		public RenderMode renderMode { get { return m_RenderMode; } set { m_RenderMode = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public bool overrideSorting { get { return m_OverrideSorting; } set { m_OverrideSorting = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }

	}

	public sealed class CanvasGroup : Behaviour
	{
		[SerializeField]
		private float m_Alpha = 1f;
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private bool m_BlocksRaycasts = true;
		[SerializeField]
		private bool m_IgnoreParentGroups;

		public float alpha { get { return m_Alpha; } set { m_Alpha = Mathf.Clamp01(value); } }
		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }
		public bool blocksRaycasts { get { return m_BlocksRaycasts; } set { m_BlocksRaycasts = value; } }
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
		[SerializeField]
		private bool m_RaycastTarget = true;

		public virtual Color color { get { return m_Color; } set { m_Color = value; } }

		public virtual bool raycastTarget { get { return m_RaycastTarget; } set { m_RaycastTarget = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }

		public Canvas canvas { get { return GetComponentInParent<Canvas>(); } }
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple = 0, Sliced = 1, Tiled = 2, Filled = 3 }

		[SerializeField]
		private Sprite m_Sprite;
		[SerializeField]
		private Type m_Type = Type.Simple;
		[SerializeField]
		private bool m_PreserveAspect;
		[SerializeField]
		private float m_FillAmount = 1f;

		public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; } }
		public Type type { get { return m_Type; } set { m_Type = value; } }
		public bool preserveAspect { get { return m_PreserveAspect; } set { m_PreserveAspect = value; } }
		public float fillAmount { get { return m_FillAmount; } set { m_FillAmount = Mathf.Clamp01(value); } }
	}

	public class RawImage : MaskableGraphic
	{
		[SerializeField]
		private Texture m_Texture;
		[SerializeField]
		private Rect m_UVRect = new Rect(0f, 0f, 1f, 1f);

		public Texture texture { get { return m_Texture; } set { m_Texture = value; } }
		public Rect uvRect { get { return m_UVRect; } set { m_UVRect = value; } }
	}

	public class Text : MaskableGraphic
	{
		[SerializeField]
		protected string m_Text = string.Empty;
		[SerializeField]
		private int m_FontSize = 14;
		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public Text()
		{
			m_Color = new Color(0.19607843f, 0.19607843f, 0.19607843f, 1f);
		}

		public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; } }
		public int fontSize { get { return m_FontSize; } set { m_FontSize = value; } }
		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
	{
		[SerializeField]
		private bool m_Interactable = true;
		[SerializeField]
		private Graphic m_TargetGraphic;

		public bool interactable { get { return m_Interactable; } set { m_Interactable = value; } }

		public Graphic targetGraphic { get { return m_TargetGraphic; } set { m_TargetGraphic = value; } }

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

		/// <summary>Makes this the EventSystem's selected object.</summary>
		public virtual void Select()
		{
			EventSystem system = EventSystem.current;
			if (system == null || system.alreadySelecting)
			{
				return;
			}
			system.SetSelectedGameObject(gameObject);
		}

		/// <summary>A press on an interactable selectable selects it, as in Unity.</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			if (IsInteractable())
			{
				Select();
			}
		}

		public virtual void OnPointerUp(PointerEventData eventData) { }
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		[SerializeField]
		private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick { get { return m_OnClick; } set { m_OnClick = value; } }

		/// <summary>A left click on an active, interactable button runs onClick (persistent calls, then listeners).</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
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
	public class ScrollRect : UIBehaviour, IInitializePotentialDragHandler, IBeginDragHandler, IDragHandler, IEndDragHandler, IScrollHandler
	{
		public enum MovementType { Unrestricted = 0, Elastic = 1, Clamped = 2 }

		[Serializable]
		public class ScrollRectEvent : UnityEvent<Vector2> { }

		[SerializeField]
		private RectTransform m_Content;
		[SerializeField]
		private bool m_Horizontal = true;
		[SerializeField]
		private bool m_Vertical = true;
		[SerializeField]
		private MovementType m_MovementType = MovementType.Elastic;
		[SerializeField]
		private bool m_Inertia = true;
		[SerializeField]
		private float m_ScrollSensitivity = 1f;
		[SerializeField]
		private RectTransform m_Viewport;
		[SerializeField]
		private ScrollRectEvent m_OnValueChanged = new ScrollRectEvent();

		[NonSerialized]
		private Vector2 m_PointerStartLocalCursor;
		[NonSerialized]
		private Vector2 m_ContentStartPosition;
		[NonSerialized]
		private Vector2 m_Velocity;
		[NonSerialized]
		private bool m_Dragging;

		public RectTransform content { get { return m_Content; } set { m_Content = value; } }
		public bool horizontal { get { return m_Horizontal; } set { m_Horizontal = value; } }
		public bool vertical { get { return m_Vertical; } set { m_Vertical = value; } }
		public MovementType movementType { get { return m_MovementType; } set { m_MovementType = value; } }
		public bool inertia { get { return m_Inertia; } set { m_Inertia = value; } }
		public float scrollSensitivity { get { return m_ScrollSensitivity; } set { m_ScrollSensitivity = value; } }
		public RectTransform viewport { get { return m_Viewport; } set { m_Viewport = value; } }
		public ScrollRectEvent onValueChanged { get { return m_OnValueChanged; } set { m_OnValueChanged = value; } }
		public Vector2 velocity { get { return m_Velocity; } set { m_Velocity = value; } }

		/// <summary>Stand-in only: true between OnBeginDrag and OnEndDrag.</summary>
		public bool isDragging { get { return m_Dragging; } }

		protected RectTransform viewRect { get { return m_Viewport != null ? m_Viewport : (RectTransform)transform; } }

		public Vector2 normalizedPosition
		{
			get { return new Vector2(horizontalNormalizedPosition, verticalNormalizedPosition); }
			set
			{
				SetNormalizedPosition(value.x, 0);
				SetNormalizedPosition(value.y, 1);
			}
		}

		public float horizontalNormalizedPosition
		{
			get { return GetNormalizedPosition(0); }
			set { SetNormalizedPosition(value, 0); }
		}

		public float verticalNormalizedPosition
		{
			get { return GetNormalizedPosition(1); }
			set { SetNormalizedPosition(value, 1); }
		}

		public virtual void StopMovement()
		{
			m_Velocity = Vector2.zero;
		}

		public virtual void OnInitializePotentialDrag(PointerEventData eventData)
		{
			if (eventData.button != PointerEventData.InputButton.Left)
			{
				return;
			}
			m_Velocity = Vector2.zero;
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
				m_OnValueChanged.Invoke(normalizedPosition);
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

		private float GetNormalizedPosition(int axis)
		{
			if (m_Content == null)
			{
				return 0f;
			}
			GetBounds(axis, out float viewMin, out float viewSize, out float contentMin, out float contentSize);
			if (contentSize <= viewSize || Mathf.Approximately(contentSize, viewSize))
			{
				return viewMin > contentMin ? 1f : 0f;
			}
			return (viewMin - contentMin) / (contentSize - viewSize);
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
				if (axis == 0)
				{
					m_Velocity.x = 0;
				}
				else
				{
					m_Velocity.y = 0;
				}
				m_OnValueChanged.Invoke(normalizedPosition);
			}
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
		[SerializeField]
		protected TextAnchor m_ChildAlignment = TextAnchor.UpperLeft;

		public TextAnchor childAlignment { get { return m_ChildAlignment; } set { m_ChildAlignment = value; } }

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class GridLayoutGroup : LayoutGroup
	{
		public enum Corner { UpperLeft = 0, UpperRight = 1, LowerLeft = 2, LowerRight = 3 }
		public enum Axis { Horizontal = 0, Vertical = 1 }
		public enum Constraint { Flexible = 0, FixedColumnCount = 1, FixedRowCount = 2 }

		[SerializeField]
		protected Corner m_StartCorner = Corner.UpperLeft;
		[SerializeField]
		protected Axis m_StartAxis = Axis.Horizontal;
		[SerializeField]
		protected Vector2 m_CellSize = new Vector2(100, 100);
		[SerializeField]
		protected Vector2 m_Spacing = Vector2.zero;
		[SerializeField]
		protected Constraint m_Constraint = Constraint.Flexible;
		[SerializeField]
		protected int m_ConstraintCount = 2;

		public Corner startCorner { get { return m_StartCorner; } set { m_StartCorner = value; } }
		public Axis startAxis { get { return m_StartAxis; } set { m_StartAxis = value; } }
		public Vector2 cellSize { get { return m_CellSize; } set { m_CellSize = value; } }
		public Vector2 spacing { get { return m_Spacing; } set { m_Spacing = value; } }
		public Constraint constraint { get { return m_Constraint; } set { m_Constraint = value; } }
		public int constraintCount { get { return m_ConstraintCount; } set { m_ConstraintCount = Mathf.Max(1, value); } }
	}

	[RequireComponent(typeof(Canvas))]
	public class CanvasScaler : UIBehaviour
	{
		public enum ScaleMode { ConstantPixelSize = 0, ScaleWithScreenSize = 1, ConstantPhysicalSize = 2 }
		public enum ScreenMatchMode { MatchWidthOrHeight = 0, Expand = 1, Shrink = 2 }

		[SerializeField]
		private ScaleMode m_UiScaleMode = ScaleMode.ConstantPixelSize;
		[SerializeField]
		private Vector2 m_ReferenceResolution = new Vector2(800, 600);
		[SerializeField]
		private ScreenMatchMode m_ScreenMatchMode = ScreenMatchMode.MatchWidthOrHeight;
		[SerializeField]
		private float m_MatchWidthOrHeight;
		[SerializeField]
		private float m_ScaleFactor = 1f;

		public ScaleMode uiScaleMode { get { return m_UiScaleMode; } set { m_UiScaleMode = value; } }
		public Vector2 referenceResolution { get { return m_ReferenceResolution; } set { m_ReferenceResolution = value; } }
		public ScreenMatchMode screenMatchMode { get { return m_ScreenMatchMode; } set { m_ScreenMatchMode = value; } }
		public float matchWidthOrHeight { get { return m_MatchWidthOrHeight; } set { m_MatchWidthOrHeight = value; } }
		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = Mathf.Max(0.01f, value); } }
	}

	/// <summary>Present on canvases in the asset data; there is no raycasting here.</summary>
	[RequireComponent(typeof(Canvas))]
	public class GraphicRaycaster : UIBehaviour
	{
	}
}
