namespace Core.Events {

	/// <summary>
	/// Static hub for ad events that AdsManager sends. The events are static, so each subscriber
	/// has to remove its handler when destroyed or it keeps being called.
	/// </summary>
	public class AdEvents {

		/// <summary>
		/// An interstitial, rewarded or playable ad has been asked to show.
		/// </summary>
		public delegate void AdStartedShowDelegate();
		public static event AdStartedShowDelegate AdStartedShow;
		public static void SendAdStartedShowEvent() {
			if (AdStartedShow != null) {
				AdStartedShow();
			}
		}

		/// <summary>
		/// Any ad finished showing at location.
		/// </summary>
		public delegate void AdShownDelegate(string location);
		public static event AdShownDelegate AdShown;
		public static void SendAdShownEvent(string location) {
			if (AdShown != null) {
				AdShown(location);
			}
		}

		public delegate void AdsAvailabilityDelegate(bool available);
		public static event AdsAvailabilityDelegate AdsAvailability;
		public static void SendAdsAvailableEvent(bool available) {
			if (AdsAvailability != null) {
				AdsAvailability(available);
			}
		}

		public static event AdsAvailabilityDelegate InterstitialAdAvailability;
		public static void SendInterstitialAdAvailabilityEvent(bool available) {
			if (InterstitialAdAvailability != null) {
				InterstitialAdAvailability(available);
			}
		}

		public static event AdShownDelegate InterstitialAdShown;
		public static void SendInterstitialAdShownEvent(string location) {
			if (InterstitialAdShown != null) {
				InterstitialAdShown(location);
			}
		}

		public static event AdsAvailabilityDelegate RewardAdAvailability;
		public static void SendRewardAdAvailabilityEvent(bool available) {
			if (RewardAdAvailability != null) {
				RewardAdAvailability(available);
			}
		}

		/// <summary>
		/// A rewarded video earned its reward at location.
		/// </summary>
		public static event AdShownDelegate RewardAdShown;
		public static void SendRewardAdShownEvent(string location) {
			if (RewardAdShown != null) {
				RewardAdShown(location);
			}
		}

		public static event AdStartedShowDelegate PlayableAdShown;
		public static void SendPlayableAdShownEvent() {
			if (PlayableAdShown != null) {
				PlayableAdShown();
			}
		}
	}
}
