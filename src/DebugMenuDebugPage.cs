/*
 * Defines a debug page with one button that flips a static visibility flag and relabels itself;
 * other code reads the flag through IsButtonVisible.
 */
using Core.Debugging;
using UnityEngine;

public class DebugMenuDebugPage : EllavioDebugPage
{
	private static bool s_buttonVisible = true;
	private EllavioDebugButton m_buttonVisibleButton;
	protected override void AddFunctionButtonsToList()
	{
		m_buttonVisibleButton = CreateButton(new EllavioDebugMenu.DebugButtonConfig("Button is visible", ToggleButtonVisible, Color.white, Color.black));
	}
	protected override void AddTextStringsToList()
	{
	}
	private void ToggleButtonVisible()
	{
		s_buttonVisible = !s_buttonVisible;
		// The label shows the new state: the flag starts true, so the first press sets it false
		// and shows "Button invisible".
		m_buttonVisibleButton.SetButtonText((!s_buttonVisible) ? "Button invisible" : "Button visible");
	}
	public bool IsButtonVisible()
	{
		return s_buttonVisible;
	}
}
