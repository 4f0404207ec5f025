using Core.XP;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// The XP bar widget: shows the player's level and the XP gathered towards the next one.
	/// </summary>
	public class XPBar : MonoBehaviour
	{
		[SerializeField]
		private Text m_levelText;
		[SerializeField]
		private Image m_fillImage;

		private void OnEnable()
		{
			SetValues();
		}

		public void SetValues()
		{
			XPManager xpManager = XPManager.Instance;
			int xp = xpManager.GetXP();
			int levelXP = xp + xpManager.GetXPRequiredToLevelUp();
			m_levelText.text = xpManager.GetLevel().ToString();
			m_fillImage.fillAmount = levelXP > 0 ? (float)xp / levelXP : 0f;
		}

		/// <summary>
		/// The bar brought to the front starts from the saved values.
		/// </summary>
		public void SetInitBar()
		{
			SetValues();
		}
	}
}
