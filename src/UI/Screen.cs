using Core.Utils;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Base of the game's full screens (XPBarScreen, XPRewardScreen). Subclasses override the
	/// engine messages of BaseBehaviour and play their sequences through m_uiAnimator.
	/// </summary>
	public class Screen : BaseBehaviour
	{
		[SerializeField]
		protected UIAnimator m_uiAnimator;
	}
}
