// Stand-in for Unity's animation module (UnityEngine.AnimationModule): Animator, AnimatorStateInfo,
// RuntimeAnimatorController and AnimationClip. Nothing is animated: an Animator plays one state at a
// time on its controller's clips (a state is named after its clip) and advances the state's time
// each frame (Host.FrameTick, scaled or unscaled by its update mode, times speed) or through
// Update(dt), so the state info reads back as in Unity.
//
// Asset data: { "type": "UnityEngine.RuntimeAnimatorController", "name": "Popup", "fields": {
//   "m_AnimationClips": [ { "new": "UnityEngine.AnimationClip", "name": "Intro",
//   "fields": { "m_Length": 0.5, "m_Loop": false } } ] } }
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum AnimatorUpdateMode { Normal = 0, AnimatePhysics = 1, UnscaledTime = 2 }

	/// <summary>A clip's length and whether it loops; a placeholder lasts 1 s and does not loop.</summary>
	public sealed class AnimationClip : Object
	{
		[SerializeField]
		private float m_Length = 1f;
		[SerializeField]
		private bool m_Loop;

		public AnimationClip() { }

		public float length { get { return m_Length; } }
		public bool isLooping { get { return m_Loop; } }
	}

	public class RuntimeAnimatorController : Object
	{
		[SerializeField]
		private AnimationClip[] m_AnimationClips = new AnimationClip[0];

		protected RuntimeAnimatorController() { }

		public AnimationClip[] animationClips { get { return m_AnimationClips.ToArray(); } }

		internal AnimationClip Find(string stateName)
		{
			string shortName = stateName.Substring(stateName.LastIndexOf('.') + 1);
			return m_AnimationClips.FirstOrDefault(c => c != null && (c.name == stateName || c.name == shortName));
		}
	}

	public struct AnimatorStateInfo
	{
		private float m_length;
		private float m_normalizedTime;
		private bool m_loop;

		internal AnimatorStateInfo(float length, float normalizedTime, bool loop)
		{
			m_length = length;
			m_normalizedTime = normalizedTime;
			m_loop = loop;
		}

		/// <summary>The state's length in seconds at speed 1.</summary>
		public float length { get { return m_length; } }

		/// <summary>Time in the state as a fraction of its length; past 1 for a clip played beyond its end.</summary>
		public float normalizedTime { get { return m_normalizedTime; } }

		public bool loop { get { return m_loop; } }
	}

	public class Animator : Behaviour
	{
		private static readonly List<Animator> s_all = new List<Animator>();

		[SerializeField]
		private RuntimeAnimatorController m_Controller;
		[SerializeField]
		private float m_Speed = 1f;
		[SerializeField]
		private AnimatorUpdateMode m_UpdateMode = AnimatorUpdateMode.Normal;

		[NonSerialized]
		private AnimationClip m_state;
		[NonSerialized]
		private float m_time;

		static Animator()
		{
			Host.FrameTick += Tick;
			Host.Resetting += () => s_all.Clear();
		}

		protected Animator()
		{
			s_all.Add(this);
		}

		public RuntimeAnimatorController runtimeAnimatorController
		{
			get { return m_Controller; }
			set
			{
				m_Controller = value;
				m_state = null;
				m_time = 0f;
			}
		}

		/// <summary>
		/// Switches to the state (layer ignored). A normalizedTime sets the time in it; without one a new
		/// state starts at 0 and the current one keeps going. An unknown state logs a warning and
		/// changes nothing, as in Unity.
		/// </summary>
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
		{
			AnimationClip clip = m_Controller == null ? null : m_Controller.Find(stateName);
			if (clip == null)
			{
				Debug.LogWarning("Animator.GotoState: State could not be found: " + stateName);
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime))
			{
				if (clip != CurrentState())
				{
					m_time = 0f;
				}
			}
			else
			{
				m_time = normalizedTime * clip.length;
			}
			m_state = clip;
		}

		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			AnimationClip state = CurrentState();
			if (state == null)
			{
				return new AnimatorStateInfo(0f, 0f, false);
			}
			float normalized = state.length > 0f ? m_time / state.length : 0f;
			return new AnimatorStateInfo(state.length, normalized, state.isLooping);
		}

		/// <summary>Advances the current state by deltaTime times speed.</summary>
		public void Update(float deltaTime)
		{
			if (CurrentState() != null)
			{
				m_time += deltaTime * m_Speed;
			}
		}

		/// <summary>The default state is the controller's first clip.</summary>
		private AnimationClip CurrentState()
		{
			if (m_state == null && m_Controller != null)
			{
				m_state = m_Controller.animationClips.FirstOrDefault();
			}
			return m_state;
		}

		private static void Tick()
		{
			s_all.RemoveAll(a => ReferenceEquals(a, null) || a.m_destroyed);
			foreach (Animator animator in s_all.ToArray())
			{
				if (animator.gameObject == null || animator.gameObject.isAsset || !animator.isActiveAndEnabled)
				{
					continue;
				}
				animator.Update(animator.m_UpdateMode == AnimatorUpdateMode.UnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
			}
		}
	}
}
