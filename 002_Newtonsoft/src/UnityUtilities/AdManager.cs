/*
 * Shows ads through Google Mobile Ads (a bottom banner and an interstitial), a full-screen web
 * view for the home ad, and starts Vungle video. Initialize attaches one AdManager component to
 * the Initializer game object and stores the settings. Every request method first checks the
 * provider against those settings. Banner state runs as a cycle: RequestBanner sets a loading
 * flag, the load callbacks clear it and apply the visibility last chosen by ShowBanner or
 * HideBanner, and Update re-requests after the configured interval. For the interstitial,
 * RequestFullscreen clears the loaded flag, AdLoaded sets it and may show the ad, and AdClosed
 * destroys the ad and requests a new one.
 */
using System;
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityUtilities.Models;
using UWPUnityUtilities;

namespace UnityUtilities
{
    /// <summary>
    /// 广告助手
    /// </summary>
    public class AdManager : MonoBehaviour
    {
        /// <summary>
        /// Set once by Initialize. Later Initialize calls return early, and Update does nothing
        /// until this is set.
        /// </summary>
        private static bool _initialized;

        /// <summary>
        /// Stays null until Initialize runs; while it is null, ValidateProvider rejects every
        /// request.
        /// </summary>
        private AdSettings _adSettings;

        #region Banner
        private AdManager()
        {
        }

        /// <summary>
        /// 广告实例
        /// </summary>
        public static AdManager Instance { get; private set; }

        /// <summary>
        /// 初始化广告
        /// </summary>
        /// <param name="settings">广告配置</param>
        public static void Initialize(AdSettings settings)
        {
            if (_initialized)
            {
                return;
            }

            // As a component, Unity drives its Update every frame. Initializer.Instance must
            // already exist at this point.
            Instance = Initializer.Instance.gameObject.AddComponent<AdManager>();
            Instance._adSettings = settings;
            // Starts true, so the first banner that loads is shown unless HideBanner ran before
            // it.
            Instance._bannerVisible = true;

            _initialized = true;

            Debugger.Debug("AdManager initialized.");
        }

        /// <summary>
        /// 显示房间里的广告
        /// </summary>
        /// <param name="backgroundColor">广告背景色，默认为白色</param>
        /// <param name="bannerHeight">Banner广告高度</param>
        public void ShowHomeAd(string backgroundColor = null, float bannerHeight = 0.0f)
        {
            // Null or empty gives "ffffff", and a leading '#' is dropped, so "#00ff00" becomes
            // "00ff00"; any other value is passed as it is.
            var backgroundColorValue = string.IsNullOrEmpty(backgroundColor) ? "ffffff" : backgroundColor[0] == '#' ? backgroundColor.Substring(1) : backgroundColor;
            var uriBuilder = new UriBuilder(_adSettings.HomeAdUrl);

            string parameterString = string.Format("color={0}&name={1}", backgroundColorValue, PackageManager.GetPackageName());
            // UriBuilder.Query carries its leading '?', which the setter adds again, so existing
            // query text is kept without it ahead of the appended color and name pair.
            uriBuilder.Query = string.IsNullOrEmpty(uriBuilder.Query) ? parameterString : string.Format("{0}&{1}", uriBuilder.Query.Substring(1), parameterString);

            // These handlers are removed in HomeAd_Closed; removing them first keeps a second
            // ShowHomeAd before a close from adding them twice.
            WebView.OnAction -= HomeAd_Action;
            WebView.OnClosed -= HomeAd_Closed;
            WebView.OnAction += HomeAd_Action;
            WebView.OnClosed += HomeAd_Closed;

            // Screen.width and Screen.height are ints, but Mathf.Abs returns a float, so this is a
            // float division of the height left beside the banner by the width. For example, 1920
            // by 1080 with no banner gives about 1.78, which selects the 602×957 portrait card,
            // ratio about 1.59.
            var aspectRatio = (Screen.height - Mathf.Abs(bannerHeight)) / Screen.width;
            var portraitWidth = aspectRatio.GreaterThan(1.0f) ? 602f : 957f;
            var portraitHeight = aspectRatio.GreaterThan(1.0f) ? 957f : 602f;
            var ratio = portraitHeight / portraitWidth;

            var width = portraitWidth;
            var height = portraitHeight;
            var paddingLeft = 0.0f;
            var paddingRight = 0.0f;
            var paddingTop = 0.0f;
            var paddingBottom = 0.0f;

            // A screen relatively taller than the card is limited by width. Tracing 1080×1920:
            // width 972, height about 1545, left and right padding 54, top and bottom padding
            // about 187.
            if (aspectRatio > ratio)
            {
                width = Screen.width * 0.9f;
                height = width * ratio;
                paddingLeft = (Screen.width - width) * 0.5f;
                paddingRight = (Screen.width - width) * 0.5f;
                paddingTop = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                paddingBottom = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;

                // Both vertical paddings first split the height left after |bannerHeight| evenly.
                // The signed value then moves the split: a positive height takes that much from
                // the top and adds it to the bottom.
                paddingTop -= bannerHeight;
                paddingBottom += bannerHeight;
            }
            else
            {
                // A screen relatively wider is limited by height. Tracing 1920×1080 with no
                // banner: ratio about 0.63, height 972, width about 1545, left and right padding
                // about 187, top and bottom padding 54.
                height = (Screen.height - Mathf.Abs(bannerHeight)) * 0.9f;
                width = height * (1 / ratio);
                paddingLeft = (Screen.width - width) * 0.5f;
                paddingRight = (Screen.width - width) * 0.5f;
                paddingTop = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;
                paddingBottom = (Screen.height - Mathf.Abs(bannerHeight) - height) * 0.5f;

                paddingTop -= bannerHeight;
                paddingBottom += bannerHeight;
            }

            // Paddings are packed in left, top, right, bottom order for WebView.Show.
            Vector4 webviewFrame = new Vector4(paddingLeft, paddingTop, paddingRight, paddingBottom);
            WebView.Show(uriBuilder.Uri.AbsoluteUri, webviewFrame);
        }

        /// <summary>
        /// 请求Banner
        /// </summary>
        /// <param name="provider">广告提供商</param>
        public void RequestBanner(AdProviderName provider)
        {
            // Only one banner load can be pending. The flag is cleared by banner_AdLoaded or
            // banner_AdFailedToLoad.
            if (_bannerLoading)
            {
                Debugger.Debug("AdManager request banner duplicated.");
                return;
            }

            if (!ValidateProvider(provider, AdType.Banner))
            {
                Debugger.Debug("AdManager doesn't support {0} banner or AdSettings error.", provider);
                return;
            }

            Debugger.Debug("AdManager request banner.");

            // Set before the switch. An unsupported provider reaching the default branch clears it
            // again, since no callback would.
            _bannerLoading = true;
            switch (provider)
            {
                case AdProviderName.Admob:
                    {
                        // create banner if not existed
                        if (_currentBanner == null)
                        {
                            // The banner view is created once and reused for every later request,
                            // so its events are subscribed only once.
                            _currentBanner = new BannerView(_adSettings[provider].BannerUnitId, AdSize.Banner, AdPosition.Bottom);
                            SubscribeEvents(_currentBanner);
                        }

                        var request = new AdRequest.Builder().Build();
                        _currentBanner.LoadAd(request);

                        // Realtime seconds of this request; Update measures the auto-refresh
                        // interval from it.
                        _bannerLastRequestTime = Time.realtimeSinceStartup;
                        break;
                    }

                default:
                    {
                        Debugger.Debug("AdManager doesn't support {0} banner or AdSettings error.", provider);
                        _bannerLoading = false;
                        break;
                    }
            }
        }

        /// <summary>
        /// 显示Banner
        /// </summary>
        public void ShowBanner()
        {
            // The wish is recorded even when no banner exists yet, so banner_AdLoaded can apply it
            // later.
            _bannerVisible = true;
            if (_currentBanner != null)
            {
                _currentBanner.Show();
                _bannerShown = true;
                Debugger.Debug("AdManager banner shown.");
            }
        }

        /// <summary>
        /// 隐藏Banner
        /// </summary>
        public void HideBanner()
        {
            _bannerVisible = false;
            // Hide is called only on a banner that is actually showing.
            if (_currentBanner != null && _bannerShown)
            {
                _currentBanner.Hide();
                _bannerShown = false;
                Debugger.Debug("AdManager banner hidden.");
            }
        }
        #endregion

        #region Fullscreen
        /// <summary>
        /// 请求fullscreen广告
        /// </summary>
        /// <param name="provider">广告提供商</param>
        /// <param name="autoShow">是否自动显示</param>
        public void RequestFullscreen(AdProviderName provider, bool autoShow)
        {
            // 100 is passed as the percentage, so the request always goes ahead.
            RequestFullscreen(provider, 100, autoShow);
        }

        /// <summary>
        /// 请求fullscreen
        /// </summary>
        /// <param name="provider">广告提供商</param>
        /// <param name="percentage">显示概率</param>
        /// <param name="autoShow">是否自动显示</param>
        public void RequestFullscreen(AdProviderName provider, int percentage = 100, bool autoShow = false)
        {
            // Unlike RequestBanner, there is no pending-load guard here, so a second call starts
            // another LoadAd on the same interstitial.
            if (!ValidateProvider(provider, AdType.Fullscreen))
            {
                Debugger.Debug("AdManager doesn't support {0} fullscreen or AdSettings error.", provider);
                return;
            }

            // The request goes ahead with the given chance in percent; 100 always does.
            if (UnityEngine.Random.Range(0, 100) >= percentage)
            {
                return;
            }

            Debugger.Debug("AdManager request fullscreen.");

            // Until AdLoaded fires again, ShowFullscreen does nothing and IsReady reports false.
            _fullScreenLoaded = false;
            // Read by Fullscreen_AdLoaded to decide whether to show the ad as soon as it loads.
            _showFullscreenAfterLoaded = autoShow;

            switch (provider)
            {
                case AdProviderName.Admob:
                    {
                        if (_currentFullscreen == null)
                        {
                            // The interstitial is created once and reused until
                            // Fullscreen_AdClosed destroys it and sets it to null.
                            _currentFullscreen = new InterstitialAd(_adSettings[provider].FullscreenUnitId);
                            SubscribeEvents(_currentFullscreen);
                        }

                        var request = new AdRequest.Builder().Build();
                        _currentFullscreen.LoadAd(request);
                        break;
                    }

                default:
                    {
                        Debugger.Debug("AdManager doesn't support {0} banner or AdSettings error.", provider);
                        break;
                    }
            }
        }

        /// <summary>
        /// 显示Fullscreen
        /// </summary>
        public void ShowFullscreen()
        {
            // This is a no-op until Fullscreen_AdLoaded has set the flag.
            if (!_fullScreenLoaded)
            {
                return;
            }

            _currentFullscreen.Show();
            Debugger.Debug("AdManager fullscreen shown.");
        }
        #endregion

        #region Video
        /// <summary>
        /// 初始化视频广告
        /// </summary>
        /// <param name="provider">广告提供商</param>
        public void InitVideo(AdProviderName provider)
        {
            if (!ValidateProvider(provider, AdType.Video))
            {
                Debugger.Debug("AdManager doesn't support {0} video or AdSettings error.", provider);
                return;
            }

            Debugger.Debug("AdManager request video.");

            // Vungle is initialized once per instance; later calls only log.
            if (!_videoInitialized)
            {
                SubscribeEvents();
                Vungle.init(_adSettings[provider].VideoUnitId, string.Empty, string.Empty);
                _videoInitialized = true;
            }
        }

        /// <summary>
        /// 播放视频
        /// </summary>
        public void ShowVideo(bool reward = false)
        {
        }

        /// <summary>
        /// 暂停视频
        /// </summary>
        public void PauseVideo()
        {
        }

        /// <summary>
        /// 恢复视频
        /// </summary>
        public void ResumeVideo()
        {
        }
        #endregion

        /// <summary>
        /// 请求结果是否已就绪
        /// </summary>
        /// <param name="provider">广告提供商</param>
        /// <param name="type">广告类型</param>
        /// <returns>请求是否已经就绪</returns>
        public bool IsReady(AdProviderName provider, AdType type)
        {
            // Only the Admob banner and Admob fullscreen report a state. Every other provider or
            // type pair gives false. Nothing in this class clears _bannerLoaded once it is set.
            switch (provider)
            {
                case AdProviderName.Admob:
                    {
                        switch (type)
                        {
                            case AdType.Banner:
                                return _bannerLoaded;

                            case AdType.Fullscreen:
                                return _fullScreenLoaded;

                            default:
                                return false;
                        }
                    }

                default:
                    return false;
            }
        }

        private void SubscribeEvents(BannerView banner)
        {
            banner.AdLoaded += banner_AdLoaded;
            banner.AdFailedToLoad += banner_AdFailedToLoad;
        }

        /// <summary>
        /// Detaches the handlers and then destroys the view, so the view can't be used afterwards.
        /// </summary>
        private void UnSubscribeEvents(BannerView banner)
        {
            banner.AdLoaded -= banner_AdLoaded;
            banner.AdFailedToLoad -= banner_AdFailedToLoad;
            banner.Destroy();
        }

        private void SubscribeEvents(InterstitialAd fullscreen)
        {
            fullscreen.AdLoaded += Fullscreen_AdLoaded;
            fullscreen.AdFailedToLoad += Fullscreen_AdFailedToLoad;
            fullscreen.AdClosed += Fullscreen_AdClosed;
            fullscreen.AdOpened += Fullscreen_AdOpened;
        }

        /// <summary>
        /// Called from Fullscreen_AdClosed. After Destroy, the field must be replaced before the
        /// next LoadAd.
        /// </summary>
        private void UnSubscribeEvents(InterstitialAd fullscreen)
        {
            fullscreen.AdLoaded -= Fullscreen_AdLoaded;
            fullscreen.AdFailedToLoad -= Fullscreen_AdFailedToLoad;
            fullscreen.AdClosed -= Fullscreen_AdClosed;
            fullscreen.AdOpened -= Fullscreen_AdOpened;
            fullscreen.Destroy();
        }

        private void SubscribeEvents()
        {
        }

        #region Banner
        /// <summary>
        /// Null until the first Admob RequestBanner; after that it is kept for the life of the
        /// component.
        /// </summary>
        private BannerView _currentBanner;
        /// <summary>
        /// What the caller asked for, set by ShowBanner and HideBanner even when no banner exists.
        /// </summary>
        private bool _bannerVisible;
        /// <summary>
        /// Whether Show was last applied to the banner view.
        /// </summary>
        private bool _bannerShown;
        /// <summary>
        /// True between a request and its load callback. It blocks duplicate requests and
        /// auto-refresh.
        /// </summary>
        private bool _bannerLoading;
        private bool _bannerLoaded;
        /// <summary>
        /// Starts at 0, so Update may refresh as soon as realtime reaches the interval, even
        /// without an earlier request.
        /// </summary>
        private float _bannerLastRequestTime;

        private void banner_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Debugger.Debug("AdManager banner load failed.");

            // Clearing the flag lets the next RequestBanner or the timed refresh in Update try
            // again.
            _bannerLoading = false;
        }

        private void banner_AdLoaded(object sender, EventArgs e)
        {
            Debugger.Debug("AdManager banner loaded.");
            _bannerLoading = false;
            _bannerLoaded = true;
            // The freshly loaded banner follows the last ShowBanner or HideBanner choice.
            if (_bannerVisible)
            {
                _currentBanner.Show();
                _bannerShown = true;
            }
            else
            {
                _currentBanner.Hide();
                _bannerShown = false;
            }
        }
#endregion

        #region Fullscreen
        private InterstitialAd _currentFullscreen;
        private bool _fullScreenLoaded;
        private bool _showFullscreenAfterLoaded;

        /// <summary>
        /// Only logged: _fullScreenLoaded stays false and no retry is made here.
        /// </summary>
        private void Fullscreen_AdFailedToLoad(object sender, AdFailedToLoadEventArgs e)
        {
            Debugger.Debug("AdManager fullscreen load failed.");
        }

        private void Fullscreen_AdLoaded(object sender, EventArgs e)
        {
            _fullScreenLoaded = true;
            // Set by RequestFullscreen's autoShow argument.
            if (_showFullscreenAfterLoaded)
            {
                _currentFullscreen.Show();
            }

            Debugger.Debug("AdManager fullscreen loaded.");
        }

        private void Fullscreen_AdOpened(object sender, EventArgs e)
        {
            Debugger.Debug("AdManager fullscreen opened.");
        }

        private void Fullscreen_AdClosed(object sender, EventArgs e)
        {
            _fullScreenLoaded = false;
            // An interstitial is used once: the closed one is released, so the request below
            // creates a new one.
            UnSubscribeEvents(_currentFullscreen);
            _currentFullscreen = null;

            Debugger.Debug("AdManager fullscreen closed.");
            // _fullScreenLoaded was just cleared, so IsReady is false here and a new Admob request
            // always follows. It uses percentage 100 and no auto show.
            if (!Instance.IsReady(AdProviderName.Admob, AdType.Fullscreen))
            {
                Instance.RequestFullscreen(AdProviderName.Admob);
            }
        }
        #endregion

        #region Video
        private bool _videoInitialized;

        /// <summary>
        /// Only logs; the ready argument is ignored.
        /// </summary>
        private void Video_AdPlayable(bool ready)
        {
            Debugger.Debug("AdManager video loaded.");
        }

        private void Video_AdStarted()
        {
            Debugger.Debug("AdManager video started.");
        }

        private void Video_AdLog(string message)
        {
            Debugger.Debug(message);
        }
        #endregion

        #region HomeAd
        private void HomeAd_Action(string action, Dictionary<string, object> paramaters)
        {
            // Matching is case-insensitive, so "Click" also matches; any other action is ignored.
            switch (action.ToLowerInvariant())
            {
                case "click":
                    {
                        WebView.Close();

                        // All seven keys must be present, because the Dictionary indexer throws
                        // KeyNotFoundException for a missing key.
                        string packageId = paramaters["packageId"].ToString();
                        string utmSource = paramaters["utmSource"].ToString();
                        string utmMedium = paramaters["utmMedium"].ToString();
                        string utmTerm = paramaters["utmTerm"].ToString();
                        string utmContent = paramaters["utmContent"].ToString();
                        string utmCampaign = paramaters["utmCampaign"].ToString();
                        string anid = paramaters["anid"].ToString();
                        // The referrer value is itself a query string, so it is escaped as a whole
                        // ('=' and '&' become %3D and %26) to stay in the single referrer
                        // parameter, after each of its values is escaped in it.
                        string referrer = "utm_source=" + Uri.EscapeDataString(utmSource) + "&utm_medium=" + Uri.EscapeDataString(utmMedium) + "&utm_term=" + Uri.EscapeDataString(utmTerm) + "&utm_content=" + Uri.EscapeDataString(utmContent) + "&utm_campaign=" + Uri.EscapeDataString(utmCampaign) + "&anid=" + Uri.EscapeDataString(anid);
                        // The package id is escaped alone. The referrer built above is escaped
                        // once more as a whole, so it stays one query parameter.
                        string url = "https://play.google.com/store/apps/details?id=" + Uri.EscapeDataString(packageId) + "&referrer=" + Uri.EscapeDataString(referrer);
                        if (!string.IsNullOrEmpty(url))
                        {
                            Application.OpenURL(url);
                        }

                        break;
                    }
            }
        }

        private void HomeAd_Closed()
        {
            // Detaching on close means a later close or action from the web view no longer reaches
            // this instance.
            WebView.OnAction -= HomeAd_Action;
            WebView.OnClosed -= HomeAd_Closed;
        }
        #endregion

        /// <summary>
        /// 验证提供商
        /// </summary>
        /// <param name="provider">广告提供商</param>
        /// <param name="type">广告类型</param>
        /// <returns>提供商是否可用</returns>
        private bool ValidateProvider(AdProviderName provider, AdType type)
        {
            // Fails when settings are missing, when the provider table is missing, or when the
            // provider is not listed. Otherwise the provider's own entry decides by ad type.
            if (_adSettings == null || _adSettings.Providers == null || !_adSettings.Providers.ContainsKey(provider))
            {
                return false;
            }

            return _adSettings.Providers[provider].SupportAdType(type);
        }

        /// <summary>
        /// 定时器
        /// </summary>
        private void Update()
        {
            // Update runs before Initialize finishes setting the flag, so it must wait here.
            if (!_initialized)
            {
                return;
            }

            // A pending load is never stacked with a timed refresh.
            if (_bannerLoading)
            {
                return;
            }

            // Elapsed realtime is compared with the interval. For example, with an interval of 30
            // and a request at 10 s, the refresh is due from 40 s on.
            if (!(Time.realtimeSinceStartup - _bannerLastRequestTime).GreaterThanOrEquals(_adSettings.AutoRefreshBannerInterval))
            {
                return;
            }

            // Checked last: with auto refresh off, nothing is requested even when the interval has
            // passed.
            if (_adSettings.AutoRefreshBanner)
            {
                RequestBanner(AdProviderName.Admob);
            }
        }
    }
}
