using System;
using UnityEngine;
using UnityEngine.UI;

namespace Core.GDPR
{
	/// <summary>
	/// An on/off switch with its description. Its button (wired to OnTogglePressed in the prefab)
	/// flips the status, shows the on or off graphic and calls the handler given to Config.
	/// </summary>
	public class GDPRToggleBox : MonoBehaviour
	{
		[SerializeField] private Text m_text;
		[SerializeField] private GameObject m_on;
		[SerializeField] private GameObject m_off;

		private bool m_status;
		private Action<bool> m_onChanged;

		/// <summary>
		/// Sets the status and text without calling onChanged.
		/// </summary>
		public void Config(bool status, string text, Action<bool> onChanged)
		{
			m_onChanged = onChanged;
			if (m_text != null)
			{
				m_text.text = text;
			}
			SetStatus(status);
		}

		public bool GetStatus()
		{
			return m_status;
		}

		public void OnTogglePressed()
		{
			SetStatus(!m_status);

			if (m_onChanged != null)
			{
				m_onChanged(m_status);
			}
		}

		private void SetStatus(bool status)
		{
			m_status = status;
			if (m_on != null)
			{
				m_on.SetActive(status);
			}
			if (m_off != null)
			{
				m_off.SetActive(!status);
			}
		}
	}
}
