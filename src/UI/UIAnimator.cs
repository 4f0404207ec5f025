using System;
using System.Collections;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Plays a named state on the object's Animator and calls back once the state has run its
	/// length. Popups play "Intro" and "Outro" through it; screens keep one in m_uiAnimator.
	/// </summary>
	public class UIAnimator : MonoBehaviour
	{
		[SerializeField]
		private Animator m_animator;

		private Coroutine m_coroutine;

		/// <summary>
		/// Starts the state at normalizedTime (0 = its start). onFinished runs once the rest of the
		/// state has played, counted in scaled time, or in unscaled time when useScaledTime is
		/// false (so a paused game still finishes it). A new call replaces a playing one, whose
		/// callback then never runs.
		/// </summary>
		public void PlayAnimation(string animationName, Action onFinished = null, float normalizedTime = 0f, bool useScaledTime = true)
		{
			if (m_coroutine != null)
			{
				StopCoroutine(m_coroutine);
				m_coroutine = null;
			}

			// An inactive object runs no coroutines, so there is nothing to wait for.
			if (!isActiveAndEnabled)
			{
				if (onFinished != null)
				{
					onFinished();
				}
				return;
			}

			m_coroutine = StartCoroutine(PlayAndWait(animationName, onFinished, normalizedTime, useScaledTime));
		}

		private IEnumerator PlayAndWait(string animationName, Action onFinished, float normalizedTime, bool useScaledTime)
		{
			if (m_animator != null)
			{
				m_animator.Play(animationName, 0, normalizedTime);
			}

			// The animator knows the new state's length from the next frame on.
			yield return null;

			float remaining = 0f;
			if (m_animator != null)
			{
				AnimatorStateInfo info = m_animator.GetCurrentAnimatorStateInfo(0);
				remaining = info.length * (1f - Mathf.Clamp01(normalizedTime));
			}

			float elapsed = 0f;
			while (elapsed < remaining)
			{
				yield return null;
				elapsed += useScaledTime ? Time.deltaTime : Time.unscaledDeltaTime;
			}

			m_coroutine = null;
			if (onFinished != null)
			{
				onFinished();
			}
		}
	}
}
