// Stand-in for Unity's immediate-mode GUI (UnityEngine.IMGUIModule): GUI.skin, GUISkin, GUIStyle,
// GUILayout and GUILayoutOption, and the TextAnchor enum. Nothing is drawn: each control called
// during a frame's OnGUI pass is recorded (GUILayout.drawn) so the host can read it back, and the
// host makes a control answer a click through GUILayout.ClickNext.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TextAnchor
	{
		UpperLeft = 0,
		MiddleLeft = 3,
		MiddleCenter = 4
	}

	[Serializable]
	public sealed class GUIStyle
	{
		[SerializeField]
		private TextAnchor m_Alignment = TextAnchor.UpperLeft;

		public GUIStyle() { }

		public TextAnchor alignment { get { return m_Alignment; } set { m_Alignment = value; } }
	}

	public sealed class GUISkin : ScriptableObject
	{
		[SerializeField]
		private GUIStyle m_button = new GUIStyle { alignment = TextAnchor.MiddleCenter };

		public GUIStyle button { get { return m_button; } set { m_button = value; } }
	}

	public static class GUI
	{
		private static GUISkin s_skin;

		/// <summary>The skin in use; the default one is made on first use and kept (its styles keep their changes).</summary>
		public static GUISkin skin
		{
			get
			{
				if (s_skin == null)
				{
					s_skin = new GUISkin();
					s_skin.name = "GameSkin";
				}
				return s_skin;
			}
			set { s_skin = value; }
		}

		internal static void Reset()
		{
			s_skin = null;
		}
	}

	public sealed class GUILayoutOption
	{
		internal GUILayoutOption() { }
	}

	public static class GUILayout
	{
		/// <summary>One control drawn during the last OnGUI pass.</summary>
		public struct DrawnControl
		{
			public string kind;
			public string text;
		}

		private static readonly List<DrawnControl> s_drawn = new List<DrawnControl>();
		private static readonly List<string> s_clicks = new List<string>();
		private static int s_horizontal;
		private static int s_scrollViews;

		static GUILayout()
		{
			Host.FrameTick += BeginFrame;
			Host.Resetting += Reset;
		}

		/// <summary>Stand-in only: the controls of the last OnGUI pass, in the order they were called.</summary>
		public static IList<DrawnControl> drawn { get { return s_drawn.AsReadOnly(); } }

		/// <summary>Stand-in only: the next Button (or SelectionGrid cell) with this text answers a click.</summary>
		public static void ClickNext(string text)
		{
			s_clicks.Add(text ?? string.Empty);
		}

		private static void BeginFrame()
		{
			s_drawn.Clear();
			s_horizontal = s_scrollViews = 0;
		}

		private static void Reset()
		{
			BeginFrame();
			s_clicks.Clear();
			GUI.Reset();
		}

		private static void Record(string kind, string text)
		{
			s_drawn.Add(new DrawnControl { kind = kind, text = text });
		}

		private static bool TakeClick(string text)
		{
			int index = s_clicks.IndexOf(text ?? string.Empty);
			if (index < 0)
			{
				return false;
			}
			s_clicks.RemoveAt(index);
			return true;
		}

		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }

		public static void BeginHorizontal(params GUILayoutOption[] options) { s_horizontal++; }

		public static void EndHorizontal()
		{
			if (--s_horizontal < 0)
			{
				throw new InvalidOperationException("EndHorizontal without BeginHorizontal");
			}
		}

		public static void FlexibleSpace() { }

		public static void Space(float pixels) { }

		/// <summary>True when the host queued a click on this text (ClickNext).</summary>
		public static bool Button(string text, params GUILayoutOption[] options) { return Button(text, GUI.skin.button, options); }

		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options)
		{
			Record("Button", text);
			return TakeClick(text);
		}

		/// <summary>Returns the host's choice (ClickNext on a cell's text), else the given selection.</summary>
		public static int SelectionGrid(int selected, string[] texts, int xCount, GUIStyle style, params GUILayoutOption[] options)
		{
			Record("SelectionGrid", string.Join("|", texts));
			for (int i = 0; i < texts.Length; i++)
			{
				if (TakeClick(texts[i]))
				{
					return i;
				}
			}
			return selected;
		}

		public static string TextArea(string text, params GUILayoutOption[] options)
		{
			Record("TextArea", text);
			return text;
		}

		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options)
		{
			s_scrollViews++;
			return scrollPosition;
		}

		public static void EndScrollView()
		{
			if (--s_scrollViews < 0)
			{
				throw new InvalidOperationException("EndScrollView without BeginScrollView");
			}
		}
	}
}
