// Stand-in for the ad mediation SDK's Unity helper (ADHelper). No network and nothing on screen:
// an ad is filled one frame after Cache, and a show calls the listener's callbacks in the order the
// real SDK does (displayed, reward, closed), one frame apart. The host or a test can make the next
// load or show fail, or play the next rewarded video as closed early.
// Its state lives on a scene object, so Host.Reset() starts it afresh.

using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class ADHelper
{
	public const string INTERSTITIAL = "Interstitial";
	public const string REWARDED = "Rewarded";
	public const string BANNER = "Banner";

	/// <summary>
	/// How the user plays the next rewarded video.
	/// </summary>
	public enum RewardedShow
	{
		RewardThenClose,
		CloseThenReward,
		CloseWithoutReward
	}

	private class State : MonoBehaviour
	{
		public ADInterface listener;
		public HashSet<string> loaded = new HashSet<string>();
		public HashSet<string> loading = new HashSet<string>();
		public Dictionary<string, int> failLoads = new Dictionary<string, int>();
		public HashSet<string> failShows = new HashSet<string>();
		public RewardedShow nextRewardedShow = RewardedShow.RewardThenClose;
		public bool bannerShowing;
		public int bannerRequests;
	}

	private static State s_state;

	private static State Current
	{
		get
		{
			if (s_state == null)
			{
				s_state = new GameObject("ADHelper").AddComponent<State>();
			}
			return s_state;
		}
	}

	#region SDK calls

	/// <summary>
	/// The SDK reports itself initialised to the listener on the next frame.
	/// </summary>
	public static void Init(ADInterface listener)
	{
		Current.listener = listener;
		Later(l => l?.OnSdkInitialized(true, ""));
	}

	/// <summary>
	/// Loads an ad of the type (Interstitial or Rewarded); the listener hears of it next frame. A
	/// type already loaded or loading is not loaded twice.
	/// </summary>
	public static void Cache(string adType)
	{
		State state = Current;
		if ((adType != INTERSTITIAL && adType != REWARDED) || state.loaded.Contains(adType) || state.loading.Contains(adType))
		{
			return;
		}
		state.loading.Add(adType);
		bool fail = TakeLoadFailure(adType);
		Later(l =>
		{
			state.loading.Remove(adType);
			if (fail)
			{
				if (adType == INTERSTITIAL) l?.OnInterstitialFailed(adType, "No fill");
				else l?.OnRewardedAdFailed(adType, "No fill");
			}
			else
			{
				state.loaded.Add(adType);
				if (adType == INTERSTITIAL) l?.OnInterstitialLoaded(adType);
				else l?.OnRewardedAdLoaded(adType);
			}
		});
	}

	public static bool HasInterstitial()
	{
		return Current.loaded.Contains(INTERSTITIAL);
	}

	public static bool HasRewardedVideo()
	{
		return Current.loaded.Contains(REWARDED);
	}

	/// <summary>
	/// Uses up the loaded interstitial: displayed next frame, dismissed the frame after.
	/// </summary>
	public static void ShowInterstitial(string location)
	{
		if (!TakeShow(INTERSTITIAL))
		{
			Later(l => l?.OnInterstitialFailedToDisplay(INTERSTITIAL, "No ad to show"));
			return;
		}
		Later(l => l?.OnInterstitialDisplayed(INTERSTITIAL),
			l => l?.OnInterstitialDismissed(INTERSTITIAL));
	}

	/// <summary>
	/// Uses up the loaded rewarded video: displayed next frame, then reward and close a frame apart,
	/// in the order the host chose for this show (reward first unless told otherwise).
	/// </summary>
	public static void ShowRewardedVideo(string location)
	{
		State state = Current;
		RewardedShow show = state.nextRewardedShow;
		state.nextRewardedShow = RewardedShow.RewardThenClose;
		if (!TakeShow(REWARDED))
		{
			Later(l => l?.OnRewardedAdFailedToDisplay(REWARDED, "No ad to show"));
			return;
		}
		System.Action<ADInterface> displayed = l => l?.OnRewardedAdDisplayed(REWARDED);
		System.Action<ADInterface> reward = l =>
		{
			l?.OnRewardedAdComplete(REWARDED);
			l?.OnRewardedAdReceived(REWARDED);
		};
		System.Action<ADInterface> closed = l => l?.OnRewardedAdClosed(REWARDED);
		switch (show)
		{
			case RewardedShow.CloseThenReward:
				Later(displayed, closed, reward);
				break;
			case RewardedShow.CloseWithoutReward:
				Later(displayed, closed);
				break;
			default:
				Later(displayed, reward, closed);
				break;
		}
	}

	/// <summary>
	/// Requests a banner; the listener hears next frame whether it loaded (and is showing) or failed.
	/// </summary>
	public static void ShowBanner(bool option)
	{
		State state = Current;
		state.bannerRequests++;
		bool fail = TakeLoadFailure(BANNER);
		Later(l =>
		{
			if (fail)
			{
				l?.OnBannerAdFailed(BANNER, "No fill");
			}
			else
			{
				state.bannerShowing = true;
				l?.OnBannerAdLoaded(BANNER);
			}
		});
	}

	public static void HideBanner(bool option)
	{
		Current.bannerShowing = false;
	}

	#endregion

	#region Host and test controls

	/// <summary>
	/// The next `times` loads of the type (Interstitial, Rewarded or Banner) fail.
	/// </summary>
	public static void FailNextLoad(string adType, int times = 1)
	{
		Current.failLoads[adType] = times;
	}

	/// <summary>
	/// The next show of the type (Interstitial or Rewarded) fails to display.
	/// </summary>
	public static void FailNextShow(string adType)
	{
		Current.failShows.Add(adType);
	}

	public static void SetNextRewardedShow(RewardedShow show)
	{
		Current.nextRewardedShow = show;
	}

	public static bool IsBannerShowing
	{
		get { return Current.bannerShowing; }
	}

	/// <summary>
	/// How many banners have been requested since the start.
	/// </summary>
	public static int BannerRequests
	{
		get { return Current.bannerRequests; }
	}

	#endregion

	#region Private

	private static bool TakeLoadFailure(string adType)
	{
		int times;
		if (Current.failLoads.TryGetValue(adType, out times) && times > 0)
		{
			Current.failLoads[adType] = times - 1;
			return true;
		}
		return false;
	}

	/// <summary>
	/// A show needs a loaded ad and no failure asked for; either way a loaded ad is used up.
	/// </summary>
	private static bool TakeShow(string adType)
	{
		State state = Current;
		bool wasLoaded = state.loaded.Remove(adType);
		bool fail = state.failShows.Remove(adType);
		return wasLoaded && !fail;
	}

	/// <summary>
	/// Runs the steps one frame apart, starting next frame; with no listener yet, only the
	/// stand-in's own state changes.
	/// </summary>
	private static void Later(params System.Action<ADInterface>[] steps)
	{
		State state = Current;
		state.StartCoroutine(RunSteps(state, steps));
	}

	private static IEnumerator RunSteps(State state, System.Action<ADInterface>[] steps)
	{
		foreach (System.Action<ADInterface> step in steps)
		{
			yield return null;
			step(state.listener);
		}
	}

	#endregion
}
