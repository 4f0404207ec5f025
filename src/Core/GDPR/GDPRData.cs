using UnityEngine;

namespace Core.GDPR
{
	/// <summary>
	/// The GDPR asset the boot and the GDPR popups hold: the popup title's text key, the version
	/// the player's answer is saved under (agreed_ / time_agreed_), the privacy policy version and
	/// the text keys telling how to revoke consent on each platform.
	/// </summary>
	public class GDPRData : ScriptableObject
	{
		public string titleKey;
		public string version;
		public string privacyPolicyVersion;
		public string revokeConsentIosKey;
		public string revokeConsentAndroidKey;
	}
}
