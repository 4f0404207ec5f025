// Stand-in for Unity's UnityEngine.Events module: the UnityAction delegate and UnityEvent with runtime
// listeners and persistent calls. Persistent calls are the [SerializeField] list "calls" that the
// asset loader fills from a prefab's JSON: { "calls": [ { "target": { "ref": "", "type": "T" },
// "method": "Name", "arg": value } ] }. As in Unity, persistent calls run before runtime listeners.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	/// <summary>One call set up in the asset data: a method by name on a target object, with an optional argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string method;
		/// <summary>The call's fixed argument as written in the data; null passes the event's own arguments.</summary>
		public string arg;

		internal void Invoke(object[] eventArgs)
		{
			if (target == null || string.IsNullOrEmpty(method))
			{
				return;
			}
			MethodInfo info = FindMethod(target.GetType(), eventArgs);
			if (info == null)
			{
				Debug.LogError("Persistent call: method '" + method + "' not found on " + target.GetType().FullName);
				return;
			}
			ParameterInfo[] parameters = info.GetParameters();
			object[] args;
			if (arg != null && parameters.Length == 1)
			{
				args = new[] { Convert(arg, parameters[0].ParameterType) };
			}
			else if (parameters.Length == 0)
			{
				args = null;
			}
			else
			{
				args = eventArgs;
			}
			try
			{
				info.Invoke(info.IsStatic ? null : target, args);
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
		}

		private MethodInfo FindMethod(Type type, object[] eventArgs)
		{
			int wanted = arg != null ? 1 : eventArgs.Length;
			for (Type t = type; t != null; t = t.BaseType)
			{
				MethodInfo found = t.GetMethods(BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(m => m.Name == method && !m.IsGenericMethodDefinition && (m.GetParameters().Length == wanted || m.GetParameters().Length == 0))
					.OrderByDescending(m => m.GetParameters().Length)
					.FirstOrDefault();
				if (found != null)
				{
					return found;
				}
			}
			return null;
		}

		private static object Convert(string value, Type type)
		{
			if (type == typeof(string))
			{
				return value;
			}
			if (type.IsEnum)
			{
				return Enum.Parse(type, value);
			}
			if (type == typeof(bool))
			{
				return bool.Parse(value);
			}
			return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
		}
	}

	[Serializable]
	public abstract class UnityEventBase
	{
		[SerializeField]
		private List<PersistentCall> calls = new List<PersistentCall>();

		// Runtime listeners are kept as one delegate: Instantiate leaves delegate fields out of the
		// copy, so a clone starts without the original's runtime listeners, as in Unity.
		private Delegate m_listeners;

		protected void AddDelegate(Delegate listener)
		{
			m_listeners = Delegate.Combine(m_listeners, listener);
		}

		protected void InvokeAll(params object[] args)
		{
			if (calls != null)
			{
				foreach (PersistentCall call in calls.ToArray())
				{
					call.Invoke(args);
				}
			}
			if (m_listeners == null)
			{
				return;
			}
			foreach (Delegate listener in m_listeners.GetInvocationList())
			{
				try
				{
					listener.DynamicInvoke(args.Length == 0 ? null : args);
				}
				catch (TargetInvocationException e) when (e.InnerException != null)
				{
					ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				}
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddDelegate(call); }

		public void Invoke() { InvokeAll(); }
	}
}
