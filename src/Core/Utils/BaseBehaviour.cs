using System;
using System.Collections;
using UnityEngine;

namespace Core.Utils
{
	/// <summary>
	/// Base of the game's behaviours: the engine messages are virtual so subclasses override them
	/// and call the base. OnReEnable runs on every enable after the first one.
	/// </summary>
	public class BaseBehaviour : MonoBehaviour
	{
		#region private fields
		private bool m_hasBeenEnabled;
		#endregion

		#region MonoBehaviour Functions
		protected virtual void Awake()
		{
		}

		protected virtual void Start()
		{
		}

		protected virtual void Update()
		{
		}

		protected virtual void OnEnable()
		{
			if (m_hasBeenEnabled)
			{
				OnReEnable();
			}

			m_hasBeenEnabled = true;
		}

		protected virtual void OnDisable()
		{
		}

		protected virtual void OnDestroy()
		{
		}
		#endregion

		#region protected methods
		protected virtual void OnReEnable()
		{
		}

		/// <summary>
		/// Calls the action after the given time in seconds (scaled time), like MonoBehaviour.Invoke.
		/// </summary>
		protected void Invoke(Action action, float time)
		{
			StartCoroutine(InvokeAfter(action, time));
		}
		#endregion

		#region private methods
		private IEnumerator InvokeAfter(Action action, float time)
		{
			yield return new WaitForSeconds(time);

			if (action != null)
			{
				action();
			}
		}
		#endregion
	}
}
