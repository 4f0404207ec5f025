using Core.Utils;
using Evrario;
using LanneVik;
using UI.Popups;

namespace Core.GDPR
{
	/// <summary>
	/// Holds the boot's GDPR data and, on the boot check, asks for consent through the one-tap
	/// popup. The player's answer is saved by the popups under the data's version: agreed_ (the
	/// answer) and time_agreed_ (when it was given).
	/// </summary>
	public class GDPRManager : MonoSingleton<GDPRManager>
	{
		private const string AGREED = "agreed_";
		private const string TIME_AGREED = "time_agreed_";

		private GDPRData m_data;

		public void SetGDPRData(GDPRData data)
		{
			m_data = data;
		}

		/// <summary>
		/// Opens the one-tap popup when the settings turn GDPR and the one-tap popup on and no answer
		/// is saved for the data's version yet.
		/// </summary>
		public void CheckGPDR()
		{
			if (m_data == null)
			{
				return;
			}

			GameSettings.GDPR gdprSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings().gdpr;
			if (!gdprSettings.enabled || !gdprSettings.useOneTapGDPRPopUp)
			{
				return;
			}

			if (SaveDataManager.GetLong(TIME_AGREED, m_data.version, 0L) != 0L)
			{
				return;
			}

			PopUpGDPROneTap popup = PopupBase.ShowPopup<PopUpGDPROneTap>(PopUpGDPROneTap.PREFAB_NAME);
			if (popup != null)
			{
				popup.Configure();
			}
		}

		/// <summary>
		/// True when the player agreed under the data's version.
		/// </summary>
		public bool HasGivenConsent()
		{
			return m_data != null && SaveDataManager.GetBool(AGREED, m_data.version, false);
		}
	}
}
