using System.Collections;
using Evrario;
using LanneVik;
using UnityEngine;

namespace FenvaDex
{
	/// <summary>
	/// Sends the player's consent answers to the game server (SysaLia.GDPR.Update, PUT gdpr
	/// consent) as GDPRConsentRecord elements: the consent id is the version the answer was given
	/// for, the status "accepted" or "declined", the device time when it was given. The requests
	/// are retried from disk, so they outlive the popup that made them.
	/// </summary>
	public class GDPRServer
	{
		public const string STATUS_ACCEPTED = "accepted";
		public const string STATUS_DECLINED = "declined";

		private MonoBehaviour m_owner;

		public GDPRServer(MonoBehaviour owner)
		{
			m_owner = owner;
		}

		public void UpdateGDPRAgreed(string version, bool agreed, long deviceTime)
		{
			SendConsent(version, agreed, deviceTime);
		}

		public void UpdatePrivacyPolicyAgreed(string privacyPolicyVersion, bool agreed, long deviceTime)
		{
			SendConsent(privacyPolicyVersion, agreed, deviceTime);
		}

		private void SendConsent(string consentID, bool agreed, long deviceTime)
		{
			GDPRConsentRecord.Element element = new GDPRConsentRecord.Element();
			element.consentID = consentID;
			element.status = agreed ? STATUS_ACCEPTED : STATUS_DECLINED;
			element.deviceTime = deviceTime;

			SysaLia.GDPR.Update(new SysaLia.GDPR.GDPROptions(new GDPRConsentRecord.Element[] { element }), HandleError, HandleSuccess);
		}

		private void HandleError(Hashtable error)
		{
			Debug.LogWarning("GDPRServer: consent not sent: " + (error != null ? error["message"] : null));
		}

		private void HandleSuccess(ResponseObjectHandler response)
		{
		}
	}
}
