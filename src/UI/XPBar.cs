using UnityEngine;

namespace UI
{
	/// <summary>
	/// The XP bar widget: shows the player's level and the XP gathered towards the next one.
	/// </summary>
	public class XPBar : MonoBehaviour
	{
		public void SetValues()
		{
		}

		public void SetInitBar()
		{
		}
	}
}
