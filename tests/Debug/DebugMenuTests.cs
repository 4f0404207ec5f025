/*
 * Checks that the debug page's button flips a static visibility flag on each click and relabels
 * itself. Because the flag is static, the test records the starting state and asserts relative to
 * it.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class DebugMenuTests
	{
		[Fact]
		public void PageButtonTogglesVisibilityAndItsText()
		{
			Host.Reset();
			DebugMenuDebugPage page = new GameObject("DebugPage").AddComponent<DebugMenuDebugPage>();
			Button button = page.GetComponentInChildren<Button>();
			Text label = button.GetComponentInChildren<Text>();
			Assert.Equal("Button is visible", label.text);
			// The visibility is static, so it may start either way.
			bool before = page.IsButtonVisible();

			button.onClick.Invoke();
			Assert.Equal(!before, page.IsButtonVisible());
			// After a click the label uses wording different from its initial text.
			Assert.Equal(before ? "Button invisible" : "Button visible", label.text);
			button.onClick.Invoke();
			Assert.Equal(before, page.IsButtonVisible());
		}
	}
}
