using UnityEngine;
using UnityEngine.UI;

namespace Core.Debugging
{
	/// <summary>
	/// A button of a debug page; its label is the Text below it
	/// </summary>
	public class EllavioDebugButton : MonoBehaviour
	{
		Text m_text;

		protected virtual void Awake()
		{
			m_text = GetComponentInChildren<Text>();
		}

		public void SetButtonText(string text)
		{
			m_text.text = text;
		}
	}
}
