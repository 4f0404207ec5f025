/*
 * Plays promotion content for one configured location, either as a video trailer or as a
 * downloaded static image, and can cycle through the location's ads. Initialize looks up the
 * location settings and stores optional visual dependencies. PlayAd stores the callbacks and
 * enters PlayAdInternal, which selects the current ad, starts an image download and then a video
 * or static-image coroutine. Each playback path ends with the played callback and
 * CheckWhatPlayNext, which re-enters PlayAdInternal when continued play is on. AfterPlayActions
 * counts repeats of the current ad and advances the location index once its loop count is reached,
 * while ad events mute and unmute the video audio.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Evrario;
using LanneVik;
using Core;
using Core.Audio;
using Core.Ads;
using Core.Analytics;
using Core.Events;
using Core.Utils;
using Core.Resolutions;
using Core.UI;
using UnityEngine.Video;

/// <summary>
/// Manager to show CrossPromotions - plays promoted game trailers. Which videos are played and how often is controlled by
/// backend config. Also provided "Play Now" link to open the appstore for the promoted game.
/// </summary>
public class CrossPromotion : RequestBaseBehaviour
{
    /// <summary>
    /// Sound key passed to the audio manager when the action button is pressed.
    /// </summary>
    private const string AUDIO_SFX_CONFIRM = "AUDIO_SFX_CONFIRM";
    /// <summary>
    /// Seconds of fade at each end of a video in continued play; Fade divides it by the fixed time
    /// step to get a frame count.
    /// </summary>
    private const float FADE_TIME = 0.5f;

    /// <summary>
    /// Receives both the static image texture and the video player's texture; its alpha carries the
    /// fade.
    /// </summary>
    [SerializeField]
    RawImage m_image;

    /// <summary>
    /// Toggled by Show and Hide; when it is null, PlayAd's failure path destroys the whole object
    /// instead of hiding it.
    /// </summary>
    [SerializeField]
    GameObject m_visualContainer;

    /// <summary>
    /// Optional; RequestSent is called when an image or video load begins, and RequestReceived once
    /// content is ready.
    /// </summary>
    [SerializeField]
    UI.LoadingSpinnerWidget m_loadingSpinner;

    /// <summary>
    /// Pairs an object with the active state it takes while the promotion is visible; Hide applies
    /// the opposite state, so entries with show false appear only while the promotion is hidden.
    /// </summary>
    public struct VisualDependency
    {
        public bool show;
        public GameObject gameObject;

        public VisualDependency(bool show, GameObject gameObject)
        {
            this.show = show;
            this.gameObject = gameObject;
        }
    }

    /// <summary>
    /// Added lazily by PlayVideo and destroyed by CheckWhatPlayNext before each following ad, so
    /// every chained ad prepares a new player.
    /// </summary>
    VideoPlayer m_videoPlayer;
    VideoSource m_videoSource;
    /// <summary>
    /// Plays of the current ad so far; a non-zero value makes the next play a replay, which skips
    /// hiding and reloading the image.
    /// </summary>
    int m_currentLoopCounter;
    /// <summary>
    /// Added for each unmuted video and destroyed when that video ends; null while muted or between
    /// videos, which Mute checks.
    /// </summary>
    AudioSource m_audioSource;
    CrossPromotionLocation m_adLocation = null;
    /// <summary>
    /// False means one ad with a fully opaque image; true means CheckWhatPlayNext chains ads and
    /// Fade runs each frame.
    /// </summary>
    bool m_continuedPlay;
    System.Action m_videoPlayedCallback;
    System.Action m_videoErrorCallback;
    Texture2D m_texture;
    /// <summary>
    /// True while an image download is pending; StartStaticAd waits until it clears.
    /// </summary>
    bool m_imageLoading;

    List<VisualDependency> m_visualDependencies;


    /// <summary>
    /// These subscriptions are removed in OnDestroy so the events stop calling into a destroyed
    /// component.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        AdEvents.AdStartedShow += HandleAdStartedShow;
        AdEvents.AdShown += HandleAdShown;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();
        AdEvents.AdStartedShow -= HandleAdStartedShow;
        AdEvents.AdShown -= HandleAdShown;
    }

    public void Initialize(string location, List<VisualDependency> visualDependencies = null)
    {
        m_visualDependencies = visualDependencies;
        // A null result makes HasVideosToShow false, so PlayAd takes its failure path.
        m_adLocation = MonoSingleton<CrossPromotionManager>.Instance.GetLocationSettings(location);
        Application.runInBackground = true;
    }

    public string GetCurrentAdAnalyticName()
    {
        var ad = m_adLocation.GetAd();
        return ad.name;
    }

    public bool HasVideosToShow()
    {
        return m_adLocation != null && m_adLocation.CanShow();
    }

    /// <summary>
    /// On failure (no settings, nothing to show, or no network) the object is hidden or destroyed
    /// and both callbacks run at once, so a caller passing both receives two calls.
    /// </summary>
    public void PlayAd(System.Action videoPlayedCallback = null, System.Action videoErrorCallback = null, bool continuedPlay = true)
    {
        bool internetIsReachable = (Application.internetReachability != NetworkReachability.NotReachable);
        if (HasVideosToShow() && internetIsReachable)
        {
            m_continuedPlay = continuedPlay;
            m_videoPlayedCallback = videoPlayedCallback;
            m_videoErrorCallback = videoErrorCallback;
            PlayAdInternal();
        }
        else
        {
            if (m_visualContainer != null)
            {
                Hide();
            }
            else
            {
                Destroy(gameObject);
            }

            if (videoPlayedCallback != null)
            {
                videoPlayedCallback.Invoke();
            }

            if (videoErrorCallback != null)
            {
                videoErrorCallback.Invoke();
            }
        }
    }

    private void HandleAdStartedShow()
    {
        // Only the current audio source is silenced; the video keeps playing.
        Mute(true);
    }

    private void HandleAdShown(string location)
    {
        Mute(false);
    }

    private void Mute(bool mute)
    {
        if (m_audioSource != null)
        {
            m_audioSource.mute = mute;
        }
    }

    /// <summary>
    /// Does nothing without continued play, leaving the last content on screen. Otherwise the
    /// replay flag comes from the counter that AfterPlayActions updated during the previous
    /// PlayAdInternal.
    /// </summary>
    private void CheckWhatPlayNext()
    {
        if (m_continuedPlay == true)
        {
            if (m_videoPlayer != null)
            {
                Destroy(m_videoPlayer);
                m_videoPlayer = null;
            }

            bool replay = (m_currentLoopCounter != 0);
            PlayAdInternal(replay);
        }
    }

    void TryCacheNextVideo()
    {
        m_adLocation.CacheNext();
    }

    /// <summary>
    /// AfterPlayActions runs as soon as the coroutines are started, not when playback ends, so the
    /// counter already describes the next play by the time CheckWhatPlayNext reads it.
    /// </summary>
    void PlayAdInternal(bool replay = false)
    {
        m_adLocation.UpdateAd();
        // For an empty ad the view stays hidden for the location's timer, then the usual end-of-ad
        // steps run, while the next video is cached in the meantime.
        if (m_adLocation.IsEmptyAd() == true)
        {
            Hide();
            long timer = m_adLocation.GetTimer();
            StartCoroutine(WaitTime(timer));
            TryCacheNextVideo();
        }
        else
        {
            // The first play of an ad hides the previous content and downloads its image; replays
            // reuse m_texture.
            if (replay == false)
            {
                Hide();
                LoadImage();
                TryCacheNextVideo();
            }

            string videoPath = m_adLocation.GetVideoPath();
            // A null path means the ad has no video and is shown as an image.
            if (videoPath == null)
            {
                StartCoroutine(StartStaticAd());
            }
            else
            {
                StartCoroutine(PlayVideo(videoPath));
            }
        }

        AfterPlayActions();
    }

    /// <summary>
    /// Example with loop count 2: calls move the counter 0→1, 1→2, then at 2 the index is bumped
    /// and the counter reset, so the ad plays three times. A negative count keeps incrementing and
    /// never bumps; a count of 0 bumps on every call.
    /// </summary>
    void AfterPlayActions()
    {
        int numLoop = m_adLocation.GetLoopCount();

        bool infinileLoop = (numLoop < 0);
        if (m_currentLoopCounter < numLoop || infinileLoop == true)
        {
            m_currentLoopCounter++;
        }
        else
        {
            m_adLocation.BumpIndex();
            m_currentLoopCounter = 0;
        }
    }

    /// <summary>
    /// Also reached as the fallback when video preparation times out.
    /// </summary>
    IEnumerator StartStaticAd()
    {
        while (m_imageLoading == true)
        {
            yield return null;
        }

        if (m_loadingSpinner != null)
        {
            m_loadingSpinner.RequestReceived();
        }

        // A missing image invokes neither the played callback nor CheckWhatPlayNext, so continued
        // play stops here.
        if (m_texture == null)
        {
            LoadImageError();
            yield break;
        }
        else
        {
            Show();
            m_image.texture = m_texture;
            m_image.color = Color.white;
            StartWaitCoroutine();
        }
    }

    /// <summary>
    /// Uses the location timer in milliseconds when positive; otherwise the backup time from game
    /// settings, also treated as milliseconds by WaitTime.
    /// </summary>
    void StartWaitCoroutine()
    {
        long timer = m_adLocation.GetTimer();
        if (timer > 0)
        {
            StartCoroutine(WaitTime(timer));
        }
        else
        {
            GameSettings gameSettings = MonoSingleton<GameSettingsManager>.Instance.GetGameSettings();
            GameSettings.CrossPromotionSettings cpSettings = gameSettings.crossPromotionSettings;
            StartCoroutine(WaitTime(cpSettings.ambientImageBackupDisplayTime));
        }
    }

    void LoadImage()
    {
        string imageURL = m_adLocation.GetImage();
        // Cleared first so a previous ad's image cannot be shown for this one.
        m_texture = null;

        m_imageLoading = true;
        if (imageURL == null)
        {
            m_imageLoading = false;
        }
        else
        {
            if (m_loadingSpinner != null)
            {
                m_loadingSpinner.RequestSent();
            }

            // Both the success and the error handler clear the loading flag, so StartStaticAd's
            // wait ends either way.
            ImageRequest(imageURL, (downloadedImage) =>
            {
                m_texture = downloadedImage.texture;
                m_imageLoading = false;
            },
            (error) =>
            {
                m_imageLoading = false;
                m_texture = null;
            },
            null,
            GetInstanceID().ToString(),
            CrossPromotionManager.MaxWaitTime);
        }
    }

    void LoadImageError()
    {
        Hide();
        if (m_videoErrorCallback != null)
        {
            m_videoErrorCallback.Invoke();
        }
    }

    /// <summary>
    /// Converts milliseconds to seconds, e.g. 5000 becomes 5.0, then runs the same end-of-ad steps
    /// as a finished video.
    /// </summary>
    IEnumerator WaitTime(long ms)
    {
        float timer = ms / 1000.0f;
        yield return new WaitForSeconds(timer);

        if (m_videoPlayedCallback != null)
        {
            m_videoPlayedCallback.Invoke();
        }
        CheckWhatPlayNext();
    }

    IEnumerator PlayVideo(string videoPath)
    {
        // Audio routing is chosen for each video, so mute and audio settings are read again even
        // when a single play reuses the player.
        if (m_videoPlayer == null)
        {
            m_videoPlayer = gameObject.AddComponent<VideoPlayer>();
            // Playback starts only after preparation completes.
            m_videoPlayer.playOnAwake = false;
        }

        // Muted by the location or by global audio: no output and the track is disabled, so no
        // audio source is created.
        if (m_adLocation.Muted || MonoSingleton<AudioManager>.Instance.AudioEnabled == false)
        {
            m_videoPlayer.audioOutputMode = VideoAudioOutputMode.None;
            m_videoPlayer.EnableAudioTrack(0, false);
        }
        else
        {
            m_audioSource = gameObject.AddComponent<AudioSource>();
            m_audioSource.playOnAwake = false;

            m_videoPlayer.audioOutputMode = VideoAudioOutputMode.AudioSource;
            m_videoPlayer.EnableAudioTrack(0, true);
            m_videoPlayer.SetTargetAudioSource(0, m_audioSource);
        }

        m_videoPlayer.source = VideoSource.Url;
        m_videoPlayer.url = videoPath;
        m_videoPlayer.Prepare();

        if (m_loadingSpinner != null
            && m_imageLoading == false
            && m_image == null)
        {
            Debug.Log("request sent from video");
            m_loadingSpinner.RequestSent();
        }

        // The prepare wait is timed with frame delta time against MaxWaitTime; on timeout the
        // player is stopped and the static image is shown.
        float timer = 0.0f;
        while(m_videoPlayer.isPrepared == false)
        {
            timer += Time.deltaTime;
            if (timer > CrossPromotionManager.MaxWaitTime)
            {
                m_videoPlayer.Stop();
                StartCoroutine(StartStaticAd());
                yield break;
            }
            yield return null;
        }
        Show();
        // Continued play starts transparent so Fade can ramp in from frame zero; a single play is
        // opaque at once.
        m_image.color = (m_continuedPlay == false) ? Color.white : new Color(1.0f, 1.0f, 1.0f, 0.0f);
        m_image.texture = m_videoPlayer.texture;

        if (m_loadingSpinner != null)
        {
            m_loadingSpinner.RequestReceived();
        }
        m_videoPlayer.Play();

        // Audio is also held back while a cross-promotion interstitial is active.
        if (m_adLocation.Muted == false
            && MonoSingleton<AudioManager>.Instance.AudioEnabled == true
            && MonoSingleton<AdsManager>.Instance.IsCrossPromotionInterstitialActive() == false)
        {
            m_audioSource.Play();
        }

        // Polled each frame until the video ends or is stopped.
        while(m_videoPlayer.isPlaying == true)
        {
            if (m_continuedPlay == true)
            {
                Fade();
            }
            yield return null;
        }

        // The source is removed after every video. The next video adds a new one.
        if (m_audioSource != null)
        {
            Destroy(m_audioSource);
            m_audioSource = null;
        }

        if (m_videoPlayedCallback != null)
        {
            m_videoPlayedCallback.Invoke();
        }

        CheckWhatPlayNext();
    }

    public void Fade()
    {
        // Frames to the nearer end of the clip. With a fixed step of 0.02, fadeFrames is 25; at
        // frame 10 of 300 the alpha is 10/25 = 0.4, and at frame 150 the image is opaque.
        long frameRemaining = (long)m_videoPlayer.frameCount - m_videoPlayer.frame;
        frameRemaining = Mathf.Min((int)m_videoPlayer.frame, (int)frameRemaining);

        float fadeFrames = FADE_TIME / Time.fixedDeltaTime;
        if (frameRemaining < fadeFrames)
        {
            float fadeRatio = Mathf.Clamp(frameRemaining / fadeFrames, 0, 1.0f);
            m_image.color = new Color(1, 1, 1, fadeRatio);
        }
        else
        {
            m_image.color = Color.white;
        }
    }

    public void Hide()
    {
        if (m_visualContainer != null)
        {
            m_visualContainer.SetActive(false);
        }

        if (m_visualDependencies != null)
        {
            foreach (VisualDependency dependency in m_visualDependencies)
            {
                // Each dependency takes the inverse of its show flag while the promotion is
                // hidden.
                dependency.gameObject.SetActive(!dependency.show);
            }
        }
    }

    public void Show()
    {
        if (m_visualContainer != null)
        {
            m_visualContainer.SetActive(true);
        }

        if (m_visualDependencies != null)
        {
            if(m_visualDependencies != null)
            {
                foreach (VisualDependency dependency in m_visualDependencies)
                {
                    dependency.gameObject.SetActive(dependency.show);
                }
            }
        }
    }

    /// <summary>
    /// Callback from Add Button
    /// </summary>
    public void PressedAdd()
    {
        // Plays the confirm sound, then opens the current ad's action URL.
        MonoSingleton<AudioManager>.Instance.PlayOneShot(AUDIO_SFX_CONFIRM);
        var url = m_adLocation.GetActionUrl();
        Application.OpenURL(url);
    }


    protected override void OnDisable()
    {
        // Stops the waits and the video loop, so no callbacks or chained ads fire; enabling again
        // does not resume, and a new PlayAd is needed.
        StopAllCoroutines();
    }
}
