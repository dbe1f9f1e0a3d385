// Plain stand-in for Google Mobile Ads (banner, interstitial): prints what it is asked; an ad loads, opens and closes at once.
using System;
using UnityEngine;

#pragma warning disable CS0067 // AdFailedToLoad: a stand-in ad never fails to load

namespace GoogleMobileAds.Api
{
    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdSize
    {
        public static readonly AdSize Banner = new AdSize();
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
    }

    public class BannerView
    {
        readonly string unitId;

        /// <summary>
        /// Size and position are not kept; the unit id is stored only for the log lines.
        /// </summary>
        public BannerView(string adUnitId, AdSize adSize, AdPosition position)
        {
            unitId = adUnitId;
        }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

        /// <summary>
        /// AdLoaded is raised inside LoadAd, so handlers run before LoadAd returns. AdFailedToLoad
        /// is never raised.
        /// </summary>
        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ad: banner " + unitId + " loaded");
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Showing and hiding only write a log line; there is no state to change.
        /// </summary>
        public void Show()
        {
            Debug.Log("Ad: banner " + unitId + " shown");
        }

        public void Hide()
        {
            Debug.Log("Ad: banner " + unitId + " hidden");
        }

        public void Destroy()
        {
        }
    }

    public class InterstitialAd
    {
        readonly string unitId;
        /// <summary>
        /// Set by LoadAd and cleared by Show, so each load allows exactly one Show.
        /// </summary>
        bool loaded;

        public InterstitialAd(string adUnitId)
        {
            unitId = adUnitId;
        }

        public event EventHandler<EventArgs> AdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;
        public event EventHandler<EventArgs> AdOpened;
        public event EventHandler<EventArgs> AdClosed;

        public void LoadAd(AdRequest request)
        {
            Debug.Log("Ad: interstitial " + unitId + " loaded");
            loaded = true;
            AdLoaded?.Invoke(this, EventArgs.Empty);
        }

        public void Show()
        {
            // Show without a load since the last Show does nothing and raises no event.
            if (!loaded)
            {
                return;
            }
            // Cleared before the events are raised, so a second Show from a handler does nothing.
            loaded = false;
            Debug.Log("Ad: interstitial " + unitId + " shown and closed");
            // AdOpened and AdClosed are raised back to back in the same call, so the game resumes
            // at once.
            AdOpened?.Invoke(this, EventArgs.Empty);
            AdClosed?.Invoke(this, EventArgs.Empty);
        }

        public void Destroy()
        {
        }
    }
}
