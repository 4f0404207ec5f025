/*
 * Runs the prize box sequence: Config picks the prize, passed in or chosen by XPManager, fills the
 * popup and plays the reveal, after which the box opens once and the buttons are laid out. One
 * reroll may be bought with a rewarded ad, picking another prize and replaying the reveal;
 * equipping may also sit behind an ad. Equip and Close both grant the item, bump a saved
 * prize-unlock counter that later decides whether Later shows, and play the exit animation into
 * CloseCallback. SetBoxColour must come before Config, since m_boxColour indexes every
 * animation-name array.
 */
using Core.Analytics;
using Core.Audio;
using Core.Localisation;
using Core.Notifications;
using Core.Transaction;
using Core.UI;
using Core.Utils;
using LanneVik;
using System;
using Core.XP;
using UI;
using UnityEngine;
using UnityEngine.UI;
using Wanted.MiniGame;
using UnityEngine.SceneManagement;
using Evrario;
using Evrario.Social;
using Evrario.Market;
using Core.Ads;
using WantedServerObject;

/// <summary>
/// Prize screen. m_isInputLocked locks input: every handler ignores presses while it is true,
/// and animation callbacks or ad results clear it.
/// </summary>
public class XPRewardScreen : UI.Screen
{
    /// <summary>
    /// The integer value indexes the ANIM_ arrays below: YELLOW is 0 and PINK is 1, so each array
    /// needs one entry per colour in this order.
    /// </summary>
    public enum BoxColours { YELLOW, PINK };

    /// <summary>
    /// Passed with the item's client ID when a local notification is sent on close.
    /// </summary>
    public const string INVENTORY = "inventory";

    private const string REWARD_REROLL = "RewardReroll";
    private const string REWARD_SCREEN_EQUIP_REWARD_AD = "customise_screen_equip_reward_ad";

    /// <summary>
    /// Yellow name first, pink second; for example a PINK box plays PinkXPRewardSequenceReveal.
    /// </summary>
    private string[] ANIM_XPREWARDSEQUENCEREVEAL = new string[] {"XPRewardSequenceReveal", "PinkXPRewardSequenceReveal" };
    private string[] ANIM_XPBOXATTRACTLOOP = new string[] {"XPBoxAttractLoop", "PinkXPBoxAttractLoop" };
    private string[] ANIM_REWARDOPEN = new string[] { "RewardOpen", "PinkRewardOpen" };
    private string[] ANIM_XPREWARDSEQUENCEEXIT = new string[] { "XPRewardSequenceExit", "PinkXPRewardSequenceExit" };

    private const string ANIM_DEFAULT = "Default";
    private const string AUDIO_REROLL_PRESSED = "AUDIO_XP_REROLL";
    private const string AUDIO_EQUIP_PRESSED = "AUDIO_XP_CUSTOMIZE_ITEM_EQUIPPED";
    private const string AUDIO_BACK = "AUDIO_XP_AUDIO_BACK";

    private const string AUDIO_SELECT = "AUDIO_SFX_CONFIRM";
    private const string AUDIO_NO_THANKS = "AUDIO_NO_THANKS";

    private const string GIFT_BOX_FALLS = "GIFT_BOX_FALLS";
    private const string GIFT_BOX_SQUEEZE = "GIFT_BOX_SQUEEZE";
    private const string GIFT_BOX_OPEN = "GIFT_BOX_OPEN";

    private const float DELAY_AFTER_REROLL_BUTTON_PRESSED = 0.5f;

    [SerializeField]
    private Text m_cupName;
    [SerializeField]
    private Image m_cupImage;
    [SerializeField]
    private Text m_chanceText;
    [SerializeField]
    private GameObject m_rerollButton;
	[SerializeField]
	private GameObject m_laterButton;
    [SerializeField]
    protected GameObject m_noThanksButton;
    [SerializeField]
    private GameObject m_equipButton;
    [SerializeField]
    private GameObject m_equipButtonVideoIcon;
    [SerializeField]
    private GameObject m_buttonsGroup;

    protected System.Action m_closeCallback;

    /// <summary>
    /// Client ID of the prize before a reroll, kept so CloseCallback can report both the old and
    /// the new ID.
    /// </summary>
    private string m_oldClientIDOfReward = string.Empty;

    private InventoryItem m_item;
    private InventoryItemAccessor m_itemInfo;

    /// <summary>
    /// Set once a reroll starts, so only one reroll is offered; a reroll ad that doesn't finish
    /// clears it again.
    /// </summary>
    private bool m_rerolled = false;
    private bool m_didEquip = false;
    private bool m_isInputLocked = false;
    /// <summary>
    /// Guards OnUnlockItemPressed so the box opens once per reveal; a reroll resets it so the new
    /// prize can be opened.
    /// </summary>
    private bool m_hasOpened = false;
	/// <summary>
	/// Records whether Later was shown; OnEquipPressed asks for an ad only when it was, and
	/// analytics report it.
	/// </summary>
	private bool m_wasEquipLaterShown = false;

    /// <summary>
    /// Copied from XP settings in Config; together with m_shouldEquipBeFree it decides whether
    /// equip needs an ad and whether the video icon shows.
    /// </summary>
    private bool m_watchVideoToEquip = false;
    private bool m_shouldEquipBeFree = false;

    /// <summary>
    /// The caller's choice from Config; false hides the reroll button whatever else holds.
    /// </summary>
    private bool m_shouldShowReollButton = false;

    protected BoxColours m_boxColour;

    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// With no item given, XPManager chooses one. Input stays locked from here until the reveal
    /// animation calls IntroAnimFinished.
    /// </summary>
    public virtual void Config(System.Action closeScreenCallBack, InventoryItem itemToGivePlayer = null, bool shouldEquipBeFree = false, bool showRerollButton = true)
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

        m_watchVideoToEquip = xpSystemSettings.watchVideoToEquip;
        m_shouldEquipBeFree = shouldEquipBeFree;
        // Runs only after both flags above are set, since the icon depends on them.
        TryShowVideoEquipIcon();

        m_closeCallback = closeScreenCallBack;
        m_shouldShowReollButton = showRerollButton;

        MonoSingleton<AudioManager>.Instance.PlayOneShot(GIFT_BOX_FALLS, AudioManager.AudioChannel.AUX, 1f);
        UIEvents.SendXPRewardOpened();

        if (itemToGivePlayer == null)
        {
            m_item = MonoSingleton<XPManager>.Instance.CalculateItemToUnlock();
        }
        else
        {
            m_item = itemToGivePlayer;
        }

        if (m_item != null)
        {
            m_itemInfo = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(m_item);
            ConfigPopUp(shouldEquipBeFree);
        }

        m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEREVEAL[(int)m_boxColour], IntroAnimFinished);

        m_isInputLocked = true;
    }

    public virtual void SetBoxColour(BoxColours boxColour)
    {
        m_boxColour = boxColour;
    }

    /// <summary>
    /// Shows Later once the saved count of prize unlocks reaches delayLaterButtonForXLevels: with a
    /// threshold of 3, counts 0 to 2 hide it and 3 onward show it. While Later is hidden the video
    /// icon is hidden too, so equip then carries no ad marker.
    /// </summary>
    private void TryShowLaterButton()
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

        long numOfPrizeUnlocks = SaveDataManager.GetLong("number_of_prize_unlocks", 0);
        if(numOfPrizeUnlocks >= xpSystemSettings.delayLaterButtonForXLevels)
        {
            SetLaterButtonActive(true);
            m_wasEquipLaterShown = true;
        }
        else
        {
            SetLaterButtonActive(false);
            m_wasEquipLaterShown = false;

            if(m_equipButtonVideoIcon != null)
                m_equipButtonVideoIcon.SetActive(false);
        }
    }

    private void SetLaterButtonActive(bool active)
    {
        if (m_laterButton != null)
            m_laterButton.SetActive(active);
    }

    /// <summary>
    /// Shows the video icon only when equip needs a video, the prize isn't free and no-ads hasn't
    /// been bought; a missing icon object is skipped.
    /// </summary>
    private void TryShowVideoEquipIcon()
    {
        if (m_equipButtonVideoIcon == null)
            return;

        if (m_watchVideoToEquip && !m_shouldEquipBeFree)
        {
            if (MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds())
            {
                m_equipButtonVideoIcon.SetActive(false);
            }
            else
            {
                m_equipButtonVideoIcon.SetActive(true);
            }
        }
        else
        {
            m_equipButtonVideoIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Fills image, name and a rarity line built from the XPRewardScreen.RarityItem template with
    /// the rarity name as {0} and the category name as {1}.
    /// </summary>
    private void ConfigPopUp(bool shouldEquipBeFree)
    {
        m_cupImage.sprite = m_itemInfo.displayImage;
        m_cupName.text = TextManager.Get(m_itemInfo.localisationKey);
        ItemRarity rarity = MonoSingleton<InventoryItemManager>.Instance.GetInventoryItemRarietyWithClientID(m_itemInfo.clientID);
        string itemRarityString = string.Format(TextManager.Get("XPRewardScreen.RarityItem"), TextManager.Get(rarity.name), TextManager.Get(m_itemInfo.categoryLocalisationKey));
        m_chanceText.text = itemRarityString;

        TryShowVideoEquipIcon();
        // After a reroll with equip already shown and Later hidden, equip asks for no ad.
        if (m_rerolled && !m_wasEquipLaterShown && m_equipButton != null && m_equipButton.activeSelf && m_equipButtonVideoIcon != null)
            m_equipButtonVideoIcon.SetActive(false);
    }

    /// <summary>
    /// Offline presses only show the no-connection popup. Otherwise one reroll is allowed while
    /// input is unlocked, and the ad starts after DELAY_AFTER_REROLL_BUTTON_PRESSED.
    /// </summary>
    public void OnRerollPressed()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            PopupBase.ShowPopup<PopupNoConnection>("Prefabs/PopUps/PopUpNoConnection", null);
            return;
        }

        if (!m_rerolled && !m_isInputLocked)
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_REROLL_PRESSED, AudioManager.AudioChannel.AUX, 1f);

            m_rerolled = true;
            m_hasOpened = false;
            // Input stays locked until the ad's result in OnAdFinished.
            m_isInputLocked = true;

            Invoke(ShowRerollAd, DELAY_AFTER_REROLL_BUTTON_PRESSED);
        }
    }

    private void ShowRerollAd()
    {
        MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(OnAdFinished, REWARD_REROLL);
    }

    /// <summary>
    /// On a finished ad, XPManager picks a new prize given the old client ID, and the reveal
    /// replays with no callback, so the attract loop isn't restarted. Any other result only undoes
    /// the reroll flag and lifts the lock. The reroll button is hidden in both cases.
    /// </summary>
    private void OnAdFinished(AdsManager.VideoResult result)
    {
        if (result == AdsManager.VideoResult.Finished)
        {
            m_oldClientIDOfReward = m_item.clientID;
            string oldClientID = m_item.clientID;
            m_item = MonoSingleton<XPManager>.Instance.CalculateItemToUnlock(oldClientID, true);
            m_itemInfo = MonoSingleton<InventoryItemThemeManager>.Instance.GetItemInformation(m_item);

            ConfigPopUp(true);
            m_isInputLocked = false;
            m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEREVEAL[(int)m_boxColour], null);
        }
        else
        {
            m_rerolled = false;
            m_isInputLocked = false;
        }

        m_rerollButton.SetActive(false);
    }

    /// <summary>
    /// Returns whether reroll is shown. It needs more than one item left to unlock, so a reroll has
    /// another prize to give (with 1 left it is hidden), no earlier reroll, a connection and an
    /// available reroll ad.
    /// </summary>
    private bool TryShowReRoll()
    {
        if (!m_shouldShowReollButton)
        {
            m_rerollButton.SetActive(false);
            return false;
        }

        int itemsLeftToUnlock = (MonoSingleton<XPManager>.Instance.NumberOfItemsLeftToUnlock());
        if (itemsLeftToUnlock > 1 && !m_rerolled && Application.internetReachability != NetworkReachability.NotReachable)
        {
            bool isRewardAdAvailable = MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(REWARD_REROLL);
            m_rerollButton.SetActive(isRewardAdAvailable);
            return isRewardAdAvailable;
        }
        else
        {
            m_rerollButton.SetActive(false);
            return false;
        }
    }

    /// <summary>
    /// With twoStageUnlockReroll on and reroll available, the first stage shows only No Thanks and
    /// reroll; otherwise every button comes up at once.
    /// </summary>
    private void InitButtons()
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

        if (xpSystemSettings.twoStageUnlockReroll)
        {
            if (TryShowReRoll())
                SetButtonsToTwoScreenFlow();
            else
                SetButtonsToOneScreenFlow();
        }
        else
        {
            SetButtonsToOneScreenFlow();
        }
    }

    /// <summary>
    /// Later follows the unlock counter and reroll follows TryShowReRoll.
    /// </summary>
    private void SetButtonsToOneScreenFlow()
    {
        if (m_noThanksButton != null)
            m_noThanksButton.SetActive(false);

        TryShowLaterButton();

        // ! caution - enabled before disabled
        if (m_equipButton != null)
        {
            m_equipButton.SetActive(true);
        }

        TryShowReRoll();

        if(m_buttonsGroup != null)
        {
            m_buttonsGroup.SetActive(true);
        }
    }

    /// <summary>
    /// TryShowReRoll has already shown reroll by the time this runs; OnNoThanksPressed later moves
    /// on to the equip stage.
    /// </summary>
    private void SetButtonsToTwoScreenFlow()
    {
        // ! caution - enabled before disabled
        m_noThanksButton.SetActive(true);
        m_equipButton.SetActive(false);
        m_laterButton.SetActive(false);
    }

    /// <summary>
    /// Opens the box once; input stays locked until the open animation calls RewardOpenLoop, while
    /// the buttons are laid out at once.
    /// </summary>
    public void OnUnlockItemPressed()
    {
        if(!m_isInputLocked && !m_hasOpened)
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(GIFT_BOX_SQUEEZE, AudioManager.AudioChannel.AUX, 1f);

            m_hasOpened = true;
            m_isInputLocked = true;

            m_uiAnimator.PlayAnimation(ANIM_REWARDOPEN[(int)m_boxColour], RewardOpenLoop);

            InitButtons();
        }
    }

    /// <summary>
    /// Sends prize_awarded. unlock_offered sits at index 4 and is overwritten by position, so
    /// reordering the array breaks it.
    /// </summary>
    private void SendRewardAnalytics(string clientID, bool equip, bool wasLaterShown)
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

        Dispatcher.Param[] parameters = new Dispatcher.Param[] {
            new Dispatcher.Param() { name = "xp_level", value = MonoSingleton<XPManager>.Instance.GetLevel() },
            new Dispatcher.Param() { name = "product_id", value = clientID.ToString() },
            new Dispatcher.Param() { name = "equip", value = equip ? 1 : 0 },
            new Dispatcher.Param() { name = "later_shown", value = wasLaterShown ? 1 : 0 },
            new Dispatcher.Param() { name = "unlock_offered", value = "default" }
        };

        if(xpSystemSettings.twoStageUnlockReroll)
        {
            parameters[4].value = "two_step";
        }

        Dispatcher.SendEvent("prize_awarded", parameters);
    }

    /// <summary>
    /// Sends prize_reroll with the old and new IDs; unlock_offered is index 3 here and is also set
    /// by position.
    /// </summary>
    private void SendRerollAnalyticEvents(string clientIDOld, string clientIDNew, bool equip)
    {
        GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
        GameSettings.XPSystemSettings xpSystemSettings = gameSettings.xpSystemSettings;

        Dispatcher.Param[] parameters = new Dispatcher.Param[] {
                new Dispatcher.Param() { name = "product_id_new", value = clientIDNew.ToString() },
                new Dispatcher.Param() { name = "product_id_old", value = clientIDOld.ToString() },
                new Dispatcher.Param() { name = "equip", value = equip ? 1 : 0 },
                new Dispatcher.Param() { name = "unlock_offered", value = "default" }
        };

        if (xpSystemSettings.twoStageUnlockReroll)
        {
            parameters[3].value = "two_step";
        }

        Dispatcher.SendEvent("prize_reroll", parameters);
    }

    /// <summary>
    /// Second stage of the two-screen flow: hides reroll and No Thanks and shows Later, equip and
    /// the group. Input is left unlocked.
    /// </summary>
    public void OnNoThanksPressed()
    {
        if(!m_isInputLocked)
        {
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_NO_THANKS, AudioManager.AudioChannel.AUX, 1f);
            
            m_rerollButton.SetActive(false);
            m_noThanksButton.SetActive(false);

            TryShowLaterButton();

            m_equipButton.SetActive(true);

            m_buttonsGroup.SetActive(true);
        }
    }

    /// <summary>
    /// Grants the prize without equipping: one unit through the inventory transaction, a counter
    /// bump and a local notification, then the exit animation ends in CloseCallback. Input is not
    /// unlocked again afterwards.
    /// </summary>
    public void OnClosePressed()
    {
        if(!m_isInputLocked)
        {
            m_isInputLocked = true;
            MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_BACK, AudioManager.AudioChannel.AUX, 1f);

            m_didEquip = false;
            SendRewardAnalytics(m_itemInfo.clientID, m_didEquip, m_wasEquipLaterShown);

            MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(m_item.code, 1);
            IncNumberOfPrizeUnlocks();

            MonoSingleton<NotificationRefresher>.Instance.SendLocalNotification(m_item.clientID, INVENTORY);

            m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEEXIT[(int)m_boxColour], CloseCallback);
        }
    }

    /// <summary>
    /// Read, add one, write back; for example a saved 2 becomes 3, which TryShowLaterButton then
    /// compares with its threshold.
    /// </summary>
    private void IncNumberOfPrizeUnlocks()
    {
        long numOfPrizeUnlocks = SaveDataManager.GetLong("number_of_prize_unlocks", 0);
        numOfPrizeUnlocks++;
        SaveDataManager.SetLong("number_of_prize_unlocks", numOfPrizeUnlocks);
    }

    /// <summary>
    /// The reroll event goes out here, after m_didEquip is final, pairing the pre-reroll ID with
    /// the current prize.
    /// </summary>
    private void CloseCallback()
    {
        UIEvents.SendXPRewardClosed();

        if (m_rerolled)
        {
            SendRerollAnalyticEvents(m_oldClientIDOfReward, m_item.clientID, m_didEquip);
        }

        if (m_closeCallback != null)
        {
            m_closeCallback();
        }
    }

    /// <summary>
    /// prize_awarded is sent here before any ad, with m_didEquip as it stands; EquipItem sends
    /// another with equip set. An ad is asked for only if equip needs video, Later was shown,
    /// no-ads isn't owned, the device is online, the ad is available and the prize isn't free;
    /// every other case equips at once. For example, Later hidden because the counter is under the
    /// threshold means no ad.
    /// </summary>
    public void OnEquipPressed()
    {
        if (m_isInputLocked)
            return;

        m_isInputLocked = true;
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_EQUIP_PRESSED, AudioManager.AudioChannel.AUX, 1f);

        bool hasPurchasedNoAds = MonoSingleton<ProductManager>.Instance.HasPurchasedNoAds();

        bool isConnectedToInternet = Application.internetReachability != NetworkReachability.NotReachable;

        SendRewardAnalytics(m_itemInfo.clientID, m_didEquip, m_wasEquipLaterShown);

        if ((m_watchVideoToEquip && m_wasEquipLaterShown && !hasPurchasedNoAds) && isConnectedToInternet)
        {
            if (MonoSingleton<AdsManager>.Instance.CanShowUserRequestedAd(REWARD_SCREEN_EQUIP_REWARD_AD) && !m_shouldEquipBeFree)
            {
                MonoSingleton<AdsManager>.Instance.ShowUserRequestedAd(OnVideoToEquipAdFinished, REWARD_SCREEN_EQUIP_REWARD_AD);
            }
            else
            {
                EquipItem();
            }
        }
        else
        {
            EquipItem();
        }
    }

    /// <summary>
    /// Every result but Skipped ends in EquipItem.
    /// </summary>
    private void OnVideoToEquipAdFinished(AdsManager.VideoResult result)
    {
        // A skipped ad neither equips nor grants the item; the buttons take presses again.
        if (result == AdsManager.VideoResult.Skipped)
        {
            m_isInputLocked = false;
        }
        else if (result == AdsManager.VideoResult.Finished)
        {
            EquipItem();
        }
        else
        {
            // default back to normal opening prize
            EquipItem();
        }
    }

    /// <summary>
    /// m_didEquip is set first so this event and the reroll event in CloseCallback report the
    /// equip. The item is granted and counted as on close, then equipped before the exit animation.
    /// </summary>
    private void EquipItem()
    {
        m_didEquip = true;
        SendRewardAnalytics(m_itemInfo.clientID, m_didEquip, m_wasEquipLaterShown);

        MonoSingleton<MutationHistoryManager>.Instance.DoInventoryTransaction(m_item.code, 1);
        IncNumberOfPrizeUnlocks();
        MonoSingleton<InventoryItemThemeManager>.Instance.EquipItem(m_item);

        m_uiAnimator.PlayAnimation(ANIM_XPREWARDSEQUENCEEXIT[(int)m_boxColour], CloseCallback);
        string category = m_itemInfo.category;
        UIEvents.SendXPRewardEquip(category);
        Dispatcher.SendEvent("costmetics_changed", "location", "game");

    }

    /// <summary>
    /// Callback of the open animation; lifts the lock set in OnUnlockItemPressed.
    /// </summary>
    public void RewardOpenLoop()
    {
        m_isInputLocked = false;
    }

    /// <summary>
    /// Callback of the reveal played in Config; loops the attract animation and accepts input.
    /// </summary>
    public void IntroAnimFinished()
    {
        m_uiAnimator.PlayAnimation(ANIM_XPBOXATTRACTLOOP[(int)m_boxColour]);
        m_isInputLocked = false;
    }
}
