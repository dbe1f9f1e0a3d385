/*
 * Enumerations that name the supported ad networks and the ad formats: banner, fullscreen, video
 * or custom.
 */
using UnityEngine;

namespace UnityUtilities.Models
{
    public enum AdProviderName
    {
        PubCenter,
        Admob,
        Facebook,
        Vungle,
        Unity,
    }

    public enum AdType
    {
        Banner,
        Fullscreen,
        Video,
        Custom,
    }
}
