using UnityEngine;
using UnityEngine.UI;

namespace Core.Debugging
{
	/// <summary>
	/// A page of the debug menu: at Awake the page adds its function buttons and text strings.
	/// Each button is a child object; pressing it runs its config's action.
	/// </summary>
	public abstract class EllavioDebugPage : MonoBehaviour
	{
		protected virtual void Awake()
		{
			AddFunctionButtonsToList();
			AddTextStringsToList();
		}

		protected abstract void AddFunctionButtonsToList();

		protected abstract void AddTextStringsToList();

		protected EllavioDebugButton CreateButton(EllavioDebugMenu.DebugButtonConfig config)
		{
			GameObject buttonObject = new GameObject(config.text);
			buttonObject.transform.SetParent(transform, false);
			buttonObject.AddComponent<Image>().color = config.colour;
			Button button = buttonObject.AddComponent<Button>();

			GameObject textObject = new GameObject("Text");
			textObject.transform.SetParent(buttonObject.transform, false);
			Text text = textObject.AddComponent<Text>();
			text.color = config.textColour;

			EllavioDebugButton debugButton = buttonObject.AddComponent<EllavioDebugButton>();
			debugButton.SetButtonText(config.text);
			button.onClick.AddListener(() => config.action());
			return debugButton;
		}
	}
}
