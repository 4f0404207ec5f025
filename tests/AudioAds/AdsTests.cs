using System.Collections.Generic;
using Core.Ads;
using Core.Audio;
using Core.Utils;
using UnityEngine;
using Xunit;
using Result = Core.Ads.AdsManager.VideoResult;

namespace Tests.AudioAds
{
	public class AdsTests
	{
		// The AudioManager has started and the SDK has initialised and filled a rewarded video.
		static AdsManager StartAds()
		{
			Kit.Start();
			Host.Frame();
			AdsManager ads = AdsManager.Instance;
			Host.Frames(2);
			return ads;
		}

		// J16: Finished whether the reward or the close comes first; audio is off while the ad shows
		// and back as it was after.
		[Fact]
		public void RewardedVideoFinishesWhicheverOfRewardAndCloseComesFirst()
		{
			AdsManager ads = StartAds();
			AudioManager.Instance.SetMusicEnable(false);
			var results = new List<Result>();
			Assert.True(ads.CanShowUserRequestedAd("reroll"));
			ads.ShowUserRequestedAd(results.Add, "reroll");
			Assert.Equal("None", Kit.Snapshot);
			Host.Frames(3);
			Assert.Equal(new[] { Result.Finished }, results);
			Assert.Equal("SFXOnly", Kit.Snapshot);

			ADHelper.SetNextRewardedShow(ADHelper.RewardedShow.CloseThenReward);
			ads.ShowUserRequestedAd(results.Add, "reroll");
			Host.Frames(2);
			Assert.Single(results);
			Host.Frame();
			Host.RunFor(2.5f);
			Assert.Equal(new[] { Result.Finished, Result.Finished }, results);
		}

		// J16: a close without reward is Skipped two seconds later; a failed show is Failed, and the
		// provider's no-internet code 520 FailedNoInternet.
		[Fact]
		public void RewardedVideoClosedWithoutRewardIsSkippedTwoSecondsLater()
		{
			AdsManager ads = StartAds();
			var results = new List<Result>();
			ADHelper.SetNextRewardedShow(ADHelper.RewardedShow.CloseWithoutReward);
			ads.ShowUserRequestedAd(results.Add, "equip");
			Host.Frames(2);
			Host.RunFor(1.9f);
			Assert.Empty(results);
			Host.RunFor(0.2f);
			Assert.Equal(new[] { Result.Skipped }, results);
			Assert.False(ads.AdStarted);

			ADHelper.FailNextShow(ADHelper.REWARDED);
			ads.ShowUserRequestedAd(results.Add, "equip");
			Host.Frame();
			ads.ShowUserRequestedAd(results.Add, "equip");
			ads.GetRewardsAdsProvider().OnRewardedVideoAdShowFailed(520, "no connection");
			Assert.Equal(new[] { Result.Skipped, Result.Failed, Result.FailedNoInternet }, results);
		}

		// J15: not loaded -> called back at once and a load starts; once loaded it shows, a second
		// request meanwhile is refused, audio is off until the close, which calls back once and counts
		// the ad; free no-ads time stops the next one.
		[Fact]
		public void InterstitialShowsOnceLoadedAndCallsBackOnceAfterTheClose()
		{
			AdsManager ads = StartAds();
			int calls = 0;
			Assert.False(ads.TryToShowInterstitial("level_end", () => calls++));
			Assert.Equal(1, calls);
			Host.Frame();
			Assert.True(ads.CanShowIntersitial("level_end"));
			Assert.True(ads.TryToShowInterstitial("level_end", () => calls++));
			Assert.False(ads.TryToShowInterstitial("level_end", () => calls += 10));
			Host.Frame();
			Assert.Equal("None", Kit.Snapshot);
			Host.Frame();
			Assert.Equal(2, calls);
			Assert.Equal("All", Kit.Snapshot);
			Assert.Equal(1, SaveDataManager.GetInt("interstitials_watched", 0));

			Host.Frame();
			ads.GiveFreeNoAdsTime(60000);
			Assert.False(ads.CanShowIntersitial("level_end"));
			Assert.False(ads.TryToShowInterstitial("level_end", () => calls++));
			Assert.Equal(3, calls);
		}

		// J17: a playable is Finished when rewarded, Failed when closed without.
		[Fact]
		public void PlayableAdFinishesWhenRewardedAndFailsWhenClosedWithout()
		{
			AdsManager ads = StartAds();
			var results = new List<Result>();
			ads.ShowPlayableAd(results.Add, "menu");
			Host.Frames(3);
			ADHelper.SetNextRewardedShow(ADHelper.RewardedShow.CloseWithoutReward);
			ads.ShowPlayableAd(results.Add, "menu");
			Host.Frames(2);
			Assert.Equal(new[] { Result.Finished, Result.Failed }, results);
		}

		// J18: the first banner load waits 5 s, failed loads retry after 10 s, then 20 s; free no-ads
		// time takes the banner away; time given after a period ended runs from now; an ended period
		// is no free time.
		[Fact]
		public void BannerLoadRetriesBackOff()
		{
			Kit.Start();
			ADHelper.FailNextLoad(ADHelper.BANNER, 2);
			AdsManager ads = AdsManager.Instance;
			Host.RunFor(4.8f);
			Assert.Equal(0, ADHelper.BannerRequests);
			Host.RunFor(0.4f);
			Assert.Equal(1, ADHelper.BannerRequests);
			Host.RunFor(9.6f);
			Assert.Equal(1, ADHelper.BannerRequests);
			Host.RunFor(0.5f);
			Assert.Equal(2, ADHelper.BannerRequests);
			Host.RunFor(19.4f);
			Assert.Equal(2, ADHelper.BannerRequests);
			Host.RunFor(0.6f);
			Assert.Equal(3, ADHelper.BannerRequests);
			Assert.True(ADHelper.IsBannerShowing);

			ads.GiveFreeNoAdsTime(60000);
			Assert.True(ads.DoesUserHaveFreeAdTime());
			Assert.False(ADHelper.IsBannerShowing);

			ads.SetFreeNoAdsTime(Date.GetEpochTimeMills() - 120000);
			ads.GiveFreeNoAdsTime(60000);
			Assert.True(ads.GetFreeNoAdsTime() >= Date.GetEpochTimeMills() + 59000);
			ads.SetFreeNoAdsTime(Date.GetEpochTimeMills() - 1000);
			Assert.False(ads.DoesUserHaveFreeAdTime());
		}
	}
}
