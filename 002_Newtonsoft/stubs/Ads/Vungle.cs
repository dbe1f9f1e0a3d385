// Plain stand-in for the Vungle SDK: prints what it is asked; after init an ad is playable and every rewarded video is watched to the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum VungleAdOrientation
{
    Portrait
}

public class AdFinishedEventArgs : EventArgs
{
    public bool IsCompletedView { get; set; }
}

public class Vungle
{
    static bool playable;
    static Action<bool> playableHandlers;

    // A handler added after init hears at once that an ad is playable, as it would once the SDK has cached one.
    public static event Action<bool> adPlayableEvent
    {
        add
        {
            playableHandlers += value;
            if (playable)
            {
                value(true);
            }
        }
        remove
        {
            playableHandlers -= value;
        }
    }

    public static event Action<AdFinishedEventArgs> onAdFinishedEvent;

    public static void init(string androidAppId, string iosAppId, string winAppId = "")
    {
        Debug.Log("Vungle: init " + androidAppId);
        playable = true;
        playableHandlers?.Invoke(true);
    }

    public static void playAdWithOptions(Dictionary<string, object> options)
    {
        Debug.Log("Vungle: play ad " + string.Join(", ", options.Select(o => o.Key + "=" + o.Value)) + (playable ? ", watched to the end" : ", not initialised"));
        if (playable)
        {
            onAdFinishedEvent?.Invoke(new AdFinishedEventArgs { IsCompletedView = true });
        }
    }

    public static void onPause()
    {
        Debug.Log("Vungle: pause");
    }

    public static void onResume()
    {
        Debug.Log("Vungle: resume");
    }
}
