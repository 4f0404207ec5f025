/*
 * Holds a game's configuration as a tree of serializable objects. GameSettings derives from
 * ServerObjectDocument and every nested settings class derives from ServerObjectBase, and each
 * class overrides AddMappings to register string keys, each paired with a lambda that returns one
 * of its fields. Many fields hold further settings objects, singly or in arrays, so the registered
 * tree goes several levels deep, for example GameSettings to xpSystemSettings to xpLevelSettings
 * to categoryChance. Some nested objects are created by field initializers and start with the
 * defaults coded in their classes, while others have no initializer and stay null until assigned.
 * IsNewer puts a game-id check in front of the base class's comparison.
 */
using System;
using Core.Utils;
using Evrario;

namespace LanneVik
{
    /// <summary>
    /// The root document of the tree. It is the only class here that calls base.AddMappings, and it
    /// makes that call before registering its own keys.
    /// </summary>
    [Serializable]
    public class GameSettings : ServerObjectDocument
    {
        /// <summary>
        /// Has no initializer, so it is null until assigned. IsNewer compares it with the
        /// authenticated game id, so a null gameID never matches a non-null authGameId.
        /// </summary>
        public string gameID;

        /// <summary>
        /// Starts as the literal "default" rather than null, so a reader gets a non-null string
        /// even when no value has been assigned.
        /// </summary>
        public string abGroup = "default";

        /// <summary>
        /// Both notification arrays have the same element type, are registered under separate keys
        /// and are null until assigned.
        /// </summary>
        public PushNotificationInfo[] pushNotificationInfos;

        public PushNotificationInfo[] inProgressPushNotificationInfos;

        /// <summary>
        /// Has no initializer, so it is null until assigned. Its registered key is
        /// crossPromotionGlobalSettings, not the field name.
        /// </summary>
        public CrossPromotionSettings      crossPromotionSettings;

        /// <summary>
        /// Objects created here start with the defaults coded in their own classes, for example
        /// empty strings in Links and thresholds of 2 in RatingsSettings. Reading them therefore
        /// never meets null unless something later assigns null.
        /// </summary>
        public Links                       links                       = new Links();
        public RatingsSettings             ratingsSettings             = new RatingsSettings();
        public XPSystemSettings            xpSystemSettings            = new XPSystemSettings();
        public MutationHistorySettings     mutationHistorySettings     = new MutationHistorySettings();
        /// <summary>
        /// This field and the next two have no initializer, unlike their neighbours, so they stay
        /// null until assigned and the defaults inside their classes are not seen until then.
        /// </summary>
        public SlowDeviceCheckSettings     slowDeviceCheckSettings;
        public AnalyticsSamplingSettings   analitycsSamplingSettings;
        public UserAdquisitionsEventsSettings userAdquisitionEventsSettings;
        public GDPR                        gdpr                        = new GDPR();
        public SaveDataManagerSettings     saveDataManagerSettings     = new SaveDataManagerSettings();
        public QuestSettings               questSettings               = new QuestSettings();
        public SubscriptionSettings        subscriptionSettings        = new SubscriptionSettings();

        /// <summary>
        /// A long default of 100000000. It is registered under a key that matches the field name.
        /// </summary>
        public long imageCacheTimeout = 100000000;
        
        /// <summary>
        /// Null until assigned, and registered under the plural key adsPlacementProviders.
        /// </summary>
        public AdsPlacementProvider        adsPlacementProvider;
        /// <summary>
        /// A long default of 30000, kept until something assigns another value.
        /// </summary>
        public long serverProcessingWaitTime = 30000;
        
        /// <summary>
        /// The two fields share the AdSettings type but are separate objects registered under
        /// separate keys, and both are null until assigned.
        /// </summary>
        public AdSettings adSettings;
        public AdSettings adSettingsAndroid;

        /// <summary>
        /// Null until assigned. Its SkipSetting entries are reached only through this object.
        /// </summary>
        public OnboardingLevelSkipSettings onboardingLevelSkipSettings;

        /// <summary>
        /// Created here, so changePaletteEveryXLevels reads 1 from the start.
        /// </summary>
        public PaletteGameSettings         paletteGameSettings         = new PaletteGameSettings();

        /// <summary>
        /// Registers each key with a lambda, not a copied value. Each lambda reads its field
        /// whenever it runs, so an object that replaces a field after registration is still reached
        /// through the same lambda. Every AddMapping call in these classes passes false as its
        /// third argument.
        /// </summary>
        protected override void AddMappings()
		{
            // Runs before any game key is added, so anything the base level registers comes ahead
            // of the keys below.
            base.AddMappings();

            AddMapping( "gameID", () => gameID, false );
            AddMapping( "abGroup", () => abGroup, false );
            AddMapping( "pushNotificationInfos", () => pushNotificationInfos, false );
            AddMapping("inProgressPushNotificationInfos", () => inProgressPushNotificationInfos, false );
			// The key string, not the field name, is what gets registered. Renaming
			// crossPromotionSettings leaves the key crossPromotionGlobalSettings as it is, and
			// changing the string changes the key.
			AddMapping( "crossPromotionGlobalSettings", () => crossPromotionSettings, false );
			AddMapping( "links", () => links, false );
            AddMapping( "ratingsSettings", () => ratingsSettings, false );
            AddMapping( "xpSystemSettings", () => xpSystemSettings, false );
            AddMapping( "mutationHistorySettings", () => mutationHistorySettings, false );
            AddMapping("slowDeviceCheckSettings", () => slowDeviceCheckSettings, false);
            // The key analyticsSampling differs from the field name analitycsSamplingSettings.
            // Only the string is registered, so renaming the field leaves the key unchanged.
            AddMapping("analyticsSampling", () => analitycsSamplingSettings, false);
            AddMapping("userAdquisitionEventsSettings", () => userAdquisitionEventsSettings, false);
            AddMapping( "gdpr", () => gdpr, false );
            AddMapping( "saveDataManagerSettings", () => saveDataManagerSettings, false );
            AddMapping( "questSettings", () => questSettings, false );
            AddMapping( "subscriptionSettings", () => subscriptionSettings, false );
            AddMapping( "imageCacheTimeout", () => imageCacheTimeout, false );
            
            // The key is plural while the field adsPlacementProvider holds a single object.
            AddMapping( "adsPlacementProviders", () => adsPlacementProvider, false );
            AddMapping( "serverProcessingWaitTime", () => serverProcessingWaitTime, false );
            
            // The two ad objects are registered under distinct keys, so each one is reached
            // separately.
            AddMapping( "adSettings", () => adSettings, false );
            AddMapping( "adSettingsAndroid", () => adSettingsAndroid, false );
            
            AddMapping( "onboardingLevelSkipSettings", () => onboardingLevelSkipSettings, false );
            AddMapping("paletteGameSettings", () => paletteGameSettings, false);

		}
        /// <summary>
        /// Returns false at once when gameID differs from Server.Instance.AuthDetails.authGameId. A
        /// document for another game, or one whose gameID was never set while authGameId is, is
        /// therefore never reported as newer. String != is ordinal equality, so ids that differ
        /// only in case count as different. Server.Instance and its AuthDetails are dereferenced on
        /// every call, so they must exist before this runs.
        /// </summary>
        public override bool IsNewer(ServerObjectBase serverObjectBase)
        {
            // The id check comes before base.IsNewer, so for a mismatched game the base comparison
            // is never run.
            if(gameID != Server.Instance.AuthDetails.authGameId) { return false; }

            return base.IsNewer(serverObjectBase);
        }

		/// <summary>
		/// Four values registered under four keys. The parent field holding this object is null
		/// until assigned, so none of these values is reachable from GameSettings before then.
		/// </summary>
		[Serializable]
		public class CrossPromotionSettings : ServerObjectBase
		{
			public long maxAdDownloadTime;
			public long ambientImageBackupDisplayTime;
			public bool noAdsGivesBootAds;
			public long videoCacheExpireTime;
            protected override void AddMappings ()
            {
                AddMapping( "maxAdDownloadTime", () => maxAdDownloadTime, false );
                // Registered as imageBackupDisplayTime, which drops the "ambient" prefix of the
                // field name.
                AddMapping( "imageBackupDisplayTime", () => ambientImageBackupDisplayTime, false );
                AddMapping( "noAdsGivesBootAds", () => noAdsGivesBootAds, false );
                AddMapping( "videoCacheExpireTime", () => videoCacheExpireTime, false );
            }
		}

		/// <summary>
		/// All five strings start as string.Empty, so an unassigned link reads as an empty string
		/// rather than null.
		/// </summary>
		[Serializable]
		public class Links : ServerObjectBase
		{
            public string appstoreAmazonURL = string.Empty;
            public string appstoreIOSURL = string.Empty;
			public string appstoreAndroidURL = string.Empty;
			public string appstoreURL = string.Empty;
            public string shareLink = string.Empty;
			
			protected override void AddMappings ()
			{
                AddMapping( "appstoreAmazonURL", () => appstoreAmazonURL, false );
                AddMapping( "appstoreIOSURL", () => appstoreIOSURL, false );
                AddMapping( "appstoreAndroidURL", () => appstoreAndroidURL, false );
				AddMapping( "appstoreURL", () => appstoreURL, false );
                AddMapping( "shareLink", () => shareLink, false );
			}
		}

        [Serializable]
        public class RatingsSettings : ServerObjectBase
        {
            /// <summary>
            /// Each of the five integer settings defaults to 2, and the two bools below default to
            /// false.
            /// </summary>
            public int ratingReviewThreshold = 2;

            public int ratingSessionsSinceUpdate = 2;

            public int ratingsessionsSinceNotNow = 2;

            public int ratingTimesHighScoreBeaten = 2;

            public int ratingChallenges = 2;

            public bool nativeRating;
            
            public bool tryShowNativeReviewFirst;
            
            protected override void AddMappings ()
            {
                AddMapping( "ratingReviewThreshold", () => ratingReviewThreshold, false );
                // The key uses the singular "Session" while the field is
                // ratingSessionsSinceUpdate. Only the key string is registered.
                AddMapping( "ratingSessionSinceUpdate", () => ratingSessionsSinceUpdate, false );
                // The key capitalises "Sessions" while the field ratingsessionsSinceNotNow uses
                // lower case. Keep the string as it is when renaming the field.
                AddMapping( "ratingSessionsSinceNotNow", () => ratingsessionsSinceNotNow, false );
                AddMapping( "ratingTimesHighScoreBeaten", () => ratingTimesHighScoreBeaten, false );
                AddMapping( "ratingChallenges", () => ratingChallenges, false );
                AddMapping( "nativeRating", () => nativeRating, false );
                AddMapping( "tryShowNativeReviewFirst", () => tryShowNativeReviewFirst, false );
            }
        }

        /// <summary>
        /// The defaults 28 and 100 exist only once an instance is created. The parent field
        /// slowDeviceCheckSettings has no initializer, so it stays null until then.
        /// </summary>
        [Serializable]
        public class SlowDeviceCheckSettings : ServerObjectBase
        {
            public int slowDeviceFrameThreshold = 28;

            public int slowDeviceFrameCountTest = 100;

            protected override void AddMappings ()
            {
                AddMapping( "slowDeviceFrameThreshold", () => slowDeviceFrameThreshold, false );
                AddMapping( "slowDeviceFrameCountTest", () => slowDeviceFrameCountTest, false );
            }
        }

        [Serializable]
        public class AnalyticsSamplingSettings : ServerObjectBase
        {
            /// <summary>
            /// Inside AnalyticsSamplingSettings the name List refers to this nested type, so
            /// samplingLists below is an array of these entries.
            /// </summary>
            [Serializable]
            public class List : ServerObjectBase
            {
                /// <summary>
                /// Each entry pairs this flag with its own providers and events arrays. Both arrays
                /// are null until assigned.
                /// </summary>
                public bool     isWhiteList;
                public string[] providers;
                public string[] events;

                protected override void AddMappings ()
                {
                    AddMapping( "isWhiteList", () => isWhiteList, false );
                    AddMapping( "providers", () => providers, false );
                    AddMapping( "events", () => events, false );
                }
            }

            /// <summary>
            /// Both arrays have no initializer and stay null until assigned. An empty array and a
            /// null one are different values to any reader.
            /// </summary>
            public string[] evrarioMandatoryEvents;
            public List[] samplingLists;

            protected override void AddMappings ()
            {
                AddMapping( "evrarioMandatoryEvents", () => evrarioMandatoryEvents, false );
                AddMapping( "samplingLists", () => samplingLists, false );
            }
        }

        [Serializable]
        public class UserAdquisitionsEventsSettings : ServerObjectBase
        {
            /// <summary>
            /// Pairs a Y value with an X value, matching the Y and X placeholders in the names of
            /// the seven fields below. Both ints default to 0.
            /// </summary>
            [Serializable]
            public class UserAdquisitionEventData : ServerObjectBase
            {
                public int Y;
                public int X;

                protected override void AddMappings()
                {
                    // Y is registered before X, the same order in which the fields are declared.
                    AddMapping( "Y", () => Y, false );
                    AddMapping( "X", () => X, false );
                }
            }

            /// <summary>
            /// All seven entries share one type and stay null until assigned, so each can be
            /// present or absent on its own.
            /// </summary>
            public UserAdquisitionEventData YAdsClickedInXMilliseconds;
            public UserAdquisitionEventData YRewardAdsWatchedInXMilliseconds;
            public UserAdquisitionEventData YPlayableAdsWatchedInXMilliseconds;
            public UserAdquisitionEventData YInterAdsWatchedInXMilliseconds;
            public UserAdquisitionEventData YAdsWatchedInXMilliseconds;
            public UserAdquisitionEventData YTimeSpentInXMilliseconds;
            public UserAdquisitionEventData YSessionsInXMilliseconds;

            protected override void AddMappings ()
            {
                AddMapping( "YAdsClickedInXMilliseconds", () => YAdsClickedInXMilliseconds, false );
                AddMapping( "YRewardAdsWatchedInXMilliseconds", () => YRewardAdsWatchedInXMilliseconds, false );
                AddMapping( "YPlayableAdsWatchedInXMilliseconds", () => YPlayableAdsWatchedInXMilliseconds, false );
                AddMapping( "YInterAdsWatchedInXMilliseconds", () => YInterAdsWatchedInXMilliseconds, false );
                AddMapping( "YAdsWatchedInXMilliseconds", () => YAdsWatchedInXMilliseconds, false );
                AddMapping( "YTimeSpentInXMilliseconds", () => YTimeSpentInXMilliseconds, false );
                AddMapping("YSessionsInXMilliseconds", () => YSessionsInXMilliseconds, false);
            }
        }

        [Serializable]
        public class GDPR : ServerObjectBase
        {
            public bool enabled;
            public bool allowNoConsent;
            /// <summary>
            /// A default of 29 two-letter country codes. The array is created for each GDPR
            /// instance, so instances do not share it.
            /// </summary>
            public string[] euCountries = new string[]{ "GB", "BE", "BG", "HR", "CY", "CZ", "DK", "EE", "FI", "FR", "DE", "GR", "HU", "IE", "IT", "LV", "LT", "LU", "MT", "NL", "PL", "PT", "RO", "SK", "SI", "ES", "SE", "CH", "AT" };
            public bool useAltText;
            /// <summary>
            /// RatingsSettings also registers a nativeRating key. The two sit in different objects'
            /// AddMappings, so the keys do not collide.
            /// </summary>
            public bool nativeRating;
            public bool useOneTapGDPRPopUp;
            /// <summary>
            /// Defaults to 2. The other reminder settings below start as false or 0.
            /// </summary>
            public int showGDPRReminderEveryX = 2;
            public bool isReminderLocationTopOfScreen;
            public bool isReminderLocationMiddleOfScreen;
            public bool isGDPRReminderAutoClose;
            public float gdprAutoCloseTimer;
            /// <summary>
            /// Defaults to 1.0f. A factor of 1 leaves whatever it multiplies unchanged until
            /// another value is assigned.
            /// </summary>
            public float interstitialGlobalCoolDownNoConsentMultiplier = 1.0f;
            /// <summary>
            /// Null until assigned, unlike the Links strings, which start as empty strings.
            /// </summary>
            public string privacyPolicyLink;

            protected override void AddMappings()
            {
                AddMapping("enabled", () => enabled, false);
                AddMapping("allowNoConsent", () => allowNoConsent, false);
                AddMapping("euCountries", () => euCountries, false);
                AddMapping("useAltText", () => useAltText, false);
                AddMapping("nativeRating", () => nativeRating, false);
                AddMapping("useOneTapGDPRPopUp", () => useOneTapGDPRPopUp, false);
                AddMapping("showGDPRReminderEveryX", () => showGDPRReminderEveryX, false);
                AddMapping("isReminderLocationTopOfScreen", () => isReminderLocationTopOfScreen, false);
                AddMapping("isReminderLocationMiddleOfScreen", () => isReminderLocationMiddleOfScreen, false);
                AddMapping("isGDPRReminderAutoClose", () => isGDPRReminderAutoClose, false);
                AddMapping("gdprAutoCloseTimer", () => gdprAutoCloseTimer, false);
                AddMapping("interstitialGlobalCoolDownNoConsentMultiplier", () => interstitialGlobalCoolDownNoConsentMultiplier, false);
                AddMapping("privacyPolicyLink", () => privacyPolicyLink, false);
            }
        }

        [Serializable]
        public class MutationHistorySettings : ServerObjectBase
        {
            /// <summary>
            /// Both counts default to 10.
            /// </summary>
            public int defaultTimeOut = 10;
            public int defaultPositiveMutationsCount = 10;

            protected override void AddMappings ()
            {
                AddMapping( "defaultTimeOut", () => defaultTimeOut, false );
                AddMapping( "defaultPositiveMutationsCount", () => defaultPositiveMutationsCount, false );
            }
        }

        [Serializable]
        public class SaveDataManagerSettings : ServerObjectBase
        {
            /// <summary>
            /// Defaults to false, like shouldQuestsBeRandom in QuestSettings below.
            /// </summary>
            public bool sendDataToServer;

            protected override void AddMappings()
            {
                AddMapping("sendDataToServer", () => sendDataToServer, false);
            }
        }

        [Serializable]
        public class QuestSettings : ServerObjectBase
        {
            public bool shouldQuestsBeRandom;

            protected override void AddMappings()
            {
                AddMapping("shouldQuestsBeRandom", () => shouldQuestsBeRandom, false);
            }
        }

        [Serializable]
        public class SubscriptionSettings : ServerObjectBase
        {
            /// <summary>
            /// Both counts default to 0. The parent field fullScreenSettings has no initializer, so
            /// this object is null until assigned.
            /// </summary>
            [Serializable]
            public class FullScreenSettings : ServerObjectBase
            {
                public int showBootFullScreenPopUpAfterXBoots;
                public int showBootFullScreenPopUpEveryYBoots;
                
                protected override void AddMappings()
                {
                    AddMapping("showBootFullScreenPopUpAfterXBoots", () => showBootFullScreenPopUpAfterXBoots, false);
                    AddMapping("showBootFullScreenPopUpEveryYBoots", () => showBootFullScreenPopUpEveryYBoots, false);
                }
            }
            
            /// <summary>
            /// iOS and Android product ids are separate fields under separate keys, and both are
            /// null until assigned.
            /// </summary>
            public string productID;
            public string androidProductID;
            /// <summary>
            /// Only this flag and trialPeriodLength (3) have coded defaults. The other fields start
            /// at false, 0 or null.
            /// </summary>
            public bool loopBootsUntilShow = true;
            public int trialPeriodLength = 3;
            public string privacyAndTermsLink;
            public bool showGameOverSubscription;
            public bool showGameOverNoAds;
            public int bootsUntilShow;
            public int listOrder;
            
            /// <summary>
            /// The five enable flags are independent bools that all start false. This class does
            /// not combine them.
            /// </summary>
            public bool subscriptionEnabledNewIOS;
            public bool subscriptionEnabledIOS;
            
            public bool subscriptionEnabled;
            public bool subscriptionEnabledNewAndroid;

            public bool subscriptionEnabledAndroid;
            public int showSubscriptionButtonAfterXDays;

            public FullScreenSettings fullScreenSettings;
            
            /// <summary>
            /// The registration order follows its own sequence, not the declaration order. For
            /// example, loopBootsUntilShow is registered after showGameOverNoAds.
            /// </summary>
            protected override void AddMappings()
            {
                AddMapping("productID", () => productID, false);
                AddMapping("androidProductID", () => androidProductID, false);
                AddMapping("privacyAndTermsLink", () => privacyAndTermsLink, false);
                AddMapping("showGameOverSubscription", () => showGameOverSubscription, false);
                AddMapping("showGameOverNoAds", () => showGameOverNoAds, false);
                AddMapping( "loopBootsUntilShow", () => loopBootsUntilShow, false );
                AddMapping( "trialPeriodLength", () => trialPeriodLength, false );
                AddMapping("bootsUntilShow", () => bootsUntilShow, false);
                AddMapping("listOrder", () => listOrder, false);
                
                AddMapping("subscriptionEnabledNewIOS", () => subscriptionEnabledNewIOS, false);
                AddMapping("subscriptionEnabledIOS", () => subscriptionEnabledIOS, false);
                AddMapping("subscriptionEnabledNewAndroid", () => subscriptionEnabledNewAndroid, false);
                AddMapping("subscriptionEnabledAndroid", () => subscriptionEnabledAndroid, false);
                AddMapping("subscriptionEnabled", () => subscriptionEnabled, false);
                AddMapping("showSubscriptionButtonAfterXDays", () => showSubscriptionButtonAfterXDays, false);

                AddMapping("fullScreenSettings", () => fullScreenSettings, false);
            }
        }

        /// <summary>
        /// Four strings, one for each placement kind named by the fields. All are null until
        /// assigned.
        /// </summary>
        [Serializable]
        public class AdsPlacementProvider : ServerObjectBase 
        {
            public string interstitial;
            public string playable;
            public string reward;
            public string banner;

            protected override void AddMappings()
            {
                AddMapping("interstitial", () => interstitial, false);
                AddMapping("playable", () => playable, false);
                AddMapping("reward", () => reward, false);
                AddMapping("banner", () => banner, false);
            }
        }
        
        /// <summary>
        /// Used by both adSettings and adSettingsAndroid. Its cooldown and delay fields are longs
        /// that default to 0.
        /// </summary>
        [Serializable]
        public class AdSettings : ServerObjectBase
        {
            public long interstitialGlobalCoolDown;
            public long rewardAdInterstitialCooldown;
            public long firstTimeInterstitialStartDelay;
            public long interstitialStartDelay;
            public bool noAdsGivesOneLastChanceFree;
            /// <summary>
            /// The entries use InterstitialLocation, which is declared beside this class inside
            /// GameSettings. The array is null until assigned.
            /// </summary>
            public InterstitialLocation[] interstitialLocationSettings;

            protected override void AddMappings()
            {
                AddMapping("interstitialGlobalCoolDown", () => interstitialGlobalCoolDown, false);
                AddMapping("rewardAdInterstitialCooldown", () => rewardAdInterstitialCooldown, false);
                AddMapping("firstTimeInterstitialStartDelay", () => firstTimeInterstitialStartDelay, false);
                AddMapping("interstitialStartDelay", () => interstitialStartDelay, false);
                AddMapping("interstitialLocationSettings", () => interstitialLocationSettings, false);
                AddMapping("noAdsGivesOneLastChanceFree", () => noAdsGivesOneLastChanceFree, false);
            }
        }

        /// <summary>
        /// Each entry joins a location string with a canShow flag and its own long cooldown.
        /// </summary>
        [Serializable]
        public class InterstitialLocation : ServerObjectBase
        {
            public string location;
            public bool canShow;
            public long cooldown;

            protected override void AddMappings()
            {
                AddMapping("location", () => location, false);
                AddMapping("canShow", () => canShow, false);
                AddMapping("cooldown", () => cooldown, false);
            }
        }

        /// <summary>
        /// The element type of XPSystemSettings.customiseSettings. Its class name is used as it
        /// stands.
        /// </summary>
        [Serializable]
        public class CustomiseCatergies : ServerObjectBase
        {
            public string customiseCategories;
            public string customiseCategoriesLocalisationName;

            protected override void AddMappings()
            {
                AddMapping("customiseCategories", () => customiseCategories, false);
                AddMapping("customiseCategoriesLocalisationName", () => customiseCategoriesLocalisationName, false);
            }
        }

        /// <summary>
        /// The element type of XPSystemSettings.xpLevelSettings. Each level carries its own
        /// CategoryChance array and one CurrencyUnlocks object, both null until assigned.
        /// </summary>
        [Serializable]
        public class XPLevelSettings : ServerObjectBase
        {
            public int levelNumber;
            public int xpToComplete;
            public string unlockClientIDOverride;
            public CategoryChance[] categoryChance;
            public CurrencyUnlocks currencyUnlocks;

            protected override void AddMappings()
            {
                AddMapping("levelNumber", () => levelNumber, false);
                AddMapping("xpToComplete", () => xpToComplete, false);
                AddMapping("unlockClientIDOverride", () => unlockClientIDOverride, false);
                AddMapping("categoryChance", () => categoryChance, false);
                AddMapping("currencyUnlocks", () => currencyUnlocks, false);
            }
        }

        /// <summary>
        /// This class sets no bounds on percentage and does not check the sum across a level's
        /// entries.
        /// </summary>
        [Serializable]
        public class CategoryChance : ServerObjectBase
        {
            public string category;
            public int percentage;

            protected override void AddMappings()
            {
                AddMapping("category", () => category, false);
                AddMapping("percentage", () => percentage, false);
            }
        }

        /// <summary>
        /// XPSystemSettings creates one of these in its field initializer, so its two strings are
        /// reachable but start as null.
        /// </summary>
        [Serializable]
        public class XPGiveAways : ServerObjectBase
        {
            public string rateUs;
            public string giveAwayID;

            protected override void AddMappings()
            {
                AddMapping("rateUs", () => rateUs, false);
                AddMapping("giveAwayID", () => giveAwayID, false);
            }
        }

        [Serializable]
        public class CurrencyUnlocks : ServerObjectBase
        {
            /// <summary>
            /// Null until assigned. This class sets no length or order for the array.
            /// </summary>
            public int[] values;

            protected override void AddMappings()
            {
                AddMapping("values", () => values, false);
            }
        }
        /// <summary>
        /// xpSystemOn and giveXpForever default to true and xpGiveAways is created up front. The
        /// two settings arrays and the two group-id exclusion arrays stay null until assigned.
        /// </summary>
        [Serializable]
        public class XPSystemSettings : ServerObjectBase
        {
            public bool xpSystemOn = true;
            public CustomiseCatergies[] customiseSettings;
            public XPLevelSettings[] xpLevelSettings;
            public float xpBarMaxWaitTime;
            public float xpBarValueToGivePerFrame;
            public float xpDoubleButtonShowPercentage;
            public float xpModifier;
            public int delayLaterButtonForXLevels;
            public int forceFTUEAfterXLevels;
            public XPGiveAways xpGiveAways = new XPGiveAways();
            public bool twoStageUnlockReroll;
            public bool watchVideoToEquip;
            public string[] groupIDsToExcludeFromRewardSequence;
            public string[] groupIDsToExcludeFromCustomisationScreen;
            public int videoForLevelUpXPRange;
            public bool giveXpForever = true;
            public bool giveRemainingXpAfterLevelUp;
            public bool secondRewardUnlockFreeWithNoAds;

            /// <summary>
            /// xpSystemOn is declared first but registered after customiseSettings, xpLevelSettings
            /// and xpBarMaxWaitTime.
            /// </summary>
            protected override void AddMappings()
            {
                AddMapping("customiseSettings", () => customiseSettings, false);
                AddMapping("xpLevelSettings", () => xpLevelSettings, false);
                AddMapping("xpBarMaxWaitTime", () => xpBarMaxWaitTime, false);
                AddMapping("xpSystemOn", () => xpSystemOn, false);
                AddMapping("xpBarValueToGivePerFrame", () => xpBarValueToGivePerFrame, false);
                AddMapping("xpDoubleButtonShowPercentage", () => xpDoubleButtonShowPercentage, false);
                AddMapping("xpModifier", () => xpModifier, false);
                AddMapping("delayLaterButtonForXLevels", () => delayLaterButtonForXLevels, false);
                AddMapping("forceFTUEAfterXLevels", () => forceFTUEAfterXLevels, false);
                AddMapping("xpGiveAways", () => xpGiveAways, false);
                AddMapping("twoStageUnlockReroll", () => twoStageUnlockReroll, false);
                AddMapping("watchVideoToEquip", () => watchVideoToEquip, false);
                AddMapping("groupIDsToExcludeFromRewardSequence", () => groupIDsToExcludeFromRewardSequence, false);
                AddMapping("groupIDsToExcludeFromCustomisationScreen", () => groupIDsToExcludeFromCustomisationScreen, false);
                AddMapping("videoForLevelUpXPRange", () => videoForLevelUpXPRange, false);
                AddMapping("giveXpForever", () => giveXpForever, false);
                AddMapping("giveRemainingXpAfterLevelUp", () => giveRemainingXpAfterLevelUp, false);
                AddMapping("secondRewardUnlockFreeWithNoAds", () => secondRewardUnlockFreeWithNoAds, false);

            }
        }

        [Serializable]
        public class OnboardingLevelSkipSettings : ServerObjectBase
        {
            /// <summary>
            /// Each entry pairs a failCount with a levelsToSkip count, and both default to 0.
            /// </summary>
            [Serializable]
            public class SkipSetting : ServerObjectBase
            {
                public int failCount;
                public int levelsToSkip;

                protected override void AddMappings ()
                {
                    AddMapping( "failCount", () => failCount, false );
                    AddMapping( "levelsToSkip", () => levelsToSkip, false );
                }
            }

            /// <summary>
            /// This class does not check that startLevelNumber is at most finishLevelNumber, or
            /// that skipSettings is non-null.
            /// </summary>
            public int startLevelNumber;
            public int finishLevelNumber;
            public SkipSetting[] skipSettings;

            protected override void AddMappings ()
            {
                AddMapping( "startLevelNumber", () => startLevelNumber, false );
                AddMapping( "finishLevelNumber", () => finishLevelNumber, false );
                AddMapping( "skipSettings", () => skipSettings, false );
            }
        }

        [Serializable]
        public class PaletteGameSettings : ServerObjectBase
        {
            /// <summary>
            /// Defaults to 1. GameSettings creates this object in its initializer, so the value is
            /// present from construction.
            /// </summary>
            public int changePaletteEveryXLevels = 1;
            
            protected override void AddMappings ()
            {
                AddMapping( "changePaletteEveryXLevels", () => changePaletteEveryXLevels, false );
            }
        }
    }
}
