using Core.Localisation;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
	/// <summary>
	/// Tells the player there is no internet connection. Opened through
	/// PopupBase.ShowPopup&lt;PopupNoConnection&gt;("Prefabs/PopUps/PopUpNoConnection"); its OK
	/// button closes it.
	/// </summary>
	public class PopupNoConnection : Core.Utils.PopupBase
	{
		private const string TEXT_TITLE = "Popup.NoConnectionTitle";
		private const string TEXT_BODY = "Popup.NoConnectionBody";

		[SerializeField] private Text m_title;
		[SerializeField] private Text m_body;

		protected override void Awake()
		{
			base.Awake();

			if (m_title != null)
			{
				m_title.text = TextManager.Get(TEXT_TITLE);
			}
			if (m_body != null)
			{
				m_body.text = TextManager.Get(TEXT_BODY);
			}
		}

		public void OnOKPressed()
		{
			if (m_callback != null)
			{
				m_callback(Core.Utils.POPUP_RESULT.OK);
			}
			Close();
		}
	}
}
