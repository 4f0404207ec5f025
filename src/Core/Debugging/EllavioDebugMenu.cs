using System;
using UnityEngine;

namespace Core.Debugging
{
	/// <summary>
	/// The debug menu; its pages describe each of their buttons with a DebugButtonConfig
	/// </summary>
	public class EllavioDebugMenu
	{
		public class DebugButtonConfig
		{
			public string text;
			public Action action;
			public Color colour;
			public Color textColour;

			public DebugButtonConfig(string text, Action action, Color colour, Color textColour)
			{
				this.text = text;
				this.action = action;
				this.colour = colour;
				this.textColour = textColour;
			}
		}
	}
}
