using System;
using Core.Debugging;
using UnityEngine;

public class DebugMenuDebugPage : EllavioDebugPage
{
	/// <summary>
	/// Static, so the visibility state is shared by every page instance and outlives any one page.
	/// </summary>
	private static bool m_buttonVisible = true;
	private EllavioDebugButton m_buttonVisibleButton;
	protected override void AddFunctionButtonsToList()
	{
		this.m_buttonVisibleButton = base.CreateButton(new EllavioDebugMenu.DebugButtonConfig("Button is visible", new Action(this.SetButtonVisible), Color.white, Color.black));
	}
	protected override void AddTextStringsToList()
	{
	}
	private void SetButtonVisible()
	{
		DebugMenuDebugPage.m_buttonVisible = !DebugMenuDebugPage.m_buttonVisible;
		// The label shows the new state. The creation-time text "Button is visible" differs from
		// both toggled labels.
		this.m_buttonVisibleButton.SetButtonText((!DebugMenuDebugPage.m_buttonVisible) ? "Button invisible" : "Button visible");
	}
	public bool IsButtonVisible()
	{
		return DebugMenuDebugPage.m_buttonVisible;
	}
}
