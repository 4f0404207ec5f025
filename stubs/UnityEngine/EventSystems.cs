// Stand-in for Unity's UnityEngine.EventSystems module (UGUI): EventSystem (current, drag threshold,
// selected object), the pointer event data, the handler interfaces and ExecuteEvents, through which a
// host or a test sends the start or end of a drag to an object. No raycasting: the host names the
// object that gets the event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler { }
	public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
	public interface IScrollHandler : IEventSystemHandler { void OnScroll(PointerEventData eventData); }

	/// <summary>Base of the UI components: a MonoBehaviour that knows whether it is active.</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		public virtual bool IsActive()
		{
			return isActiveAndEnabled;
		}
	}

	public class EventSystem : UIBehaviour
	{
		private static readonly List<EventSystem> s_all = new List<EventSystem>();
		private static EventSystem s_current;

		[SerializeField]
		private int m_DragThreshold = 10;
		[NonSerialized]
		private GameObject m_CurrentSelected;

		protected EventSystem()
		{
			s_all.Add(this);
		}

		/// <summary>
		/// The active event system: the first live one in the scene, kept while it stays live (Unity sets
		/// it when an EventSystem is enabled).
		/// </summary>
		public static EventSystem current
		{
			get
			{
				if (s_current != null && s_current.isActiveAndEnabled && !s_current.gameObject.isAsset)
				{
					return s_current;
				}
				s_all.RemoveAll(e => ReferenceEquals(e, null) || e.m_destroyed);
				s_current = s_all.FirstOrDefault(e => e.gameObject != null && !e.gameObject.isAsset && e.isActiveAndEnabled);
				return s_current;
			}
		}

		public int pixelDragThreshold
		{
			get { return m_DragThreshold; }
			set { m_DragThreshold = value; }
		}

		public GameObject currentSelectedGameObject
		{
			get { return m_CurrentSelected; }
		}

		public void SetSelectedGameObject(GameObject selected)
		{
			m_CurrentSelected = selected;
		}
	}

	public class BaseEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public enum InputButton { Left = 0, Right = 1, Middle = 2 }

		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public Vector2 position { get; set; }
		public Vector2 scrollDelta { get; set; }
		public InputButton button { get; set; } = InputButton.Left;
	}

	/// <summary>Sends an event to the handlers on one object, as the EventSystem does after its raycast.</summary>
	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		public static EventFunction<IBeginDragHandler> beginDragHandler { get; } = (h, d) => h.OnBeginDrag(ValidateEventData<PointerEventData>(d));
		public static EventFunction<IEndDragHandler> endDragHandler { get; } = (h, d) => h.OnEndDrag(ValidateEventData<PointerEventData>(d));

		public static T ValidateEventData<T>(BaseEventData data) where T : class
		{
			T result = data as T;
			if (result == null)
			{
				throw new ArgumentException(string.Format("Invalid type: {0} passed to event expecting {1}", data == null ? "null" : data.GetType().Name, typeof(T).Name));
			}
			return result;
		}

		/// <summary>Calls the handler on every active and enabled component of the object; true if one handled it.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			if (target == null || !target.activeInHierarchy)
			{
				return false;
			}
			bool handled = false;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (!(c is T handler) || (c is Behaviour b && !b.isActiveAndEnabled))
				{
					continue;
				}
				try
				{
					functor(handler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				handled = true;
			}
			return handled;
		}
	}
}
