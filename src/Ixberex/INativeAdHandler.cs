using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// The state of the ad. This should be updated by all native ad handlers
    /// </summary>
    public enum AdState
    {
        /// <summary>
        /// NONE is pinned to 0, so it is the default. The rest count on from it: Loading 1, Loaded
        /// 2, Showing 3, Failed 4.
        /// </summary>
        NONE = 0,

        /// <summary>
        /// ad loading
        /// </summary>
        Loading,
    
        /// <summary>
        /// ad loaded
        /// </summary>
        Loaded,
    
        /// <summary>
        /// ad showing
        /// </summary>
        Showing,
    
        /// <summary>
        /// ad loading failed
        /// </summary>
        Failed,
    }

    /// <summary>
    /// Everything the ad shows is read-only here and supplied by the implementer. Bind takes one
    /// listener each for text, icon and cover, so each part has its own notification, and UnBind
    /// takes the same three. A game object is registered together with its buttons and later
    /// released with UnRegisterGameObjectForImpression.
    /// </summary>
    public interface INativeAdHandler
    {

        /// <summary>
        /// The title for the ad
        /// </summary>
        string adTitle { get; }

        /// <summary>
        /// Additional info, that can be used for get users more information and give social context
        /// </summary>
        string socialContext { get; }

        /// <summary>
        /// The text for the button to encourage app installation
        /// </summary>
        string callToAction { get; }

        /// <summary>
        /// The icon of the ad
        /// </summary>
        Sprite iconSprite { get; }

        /// <summary>
        /// The cover image of the ad
        /// </summary>
        Sprite coverImage { get; }

        /// <summary>
        /// The state of ad
        /// </summary>
        AdState adState { get; }

        /// <summary>
        /// Have some game object show the ad and can be done by screen tap and more
        /// </summary>
        /// <param name="gb"></param>
        /// <param name="buttons"></param>
        void RegisterGameObjectForImpression(GameObject gb, Button[] buttons);

        /// <summary>
        /// Release control of game object so it won't display the ad anymore
        /// </summary>
        void UnRegisterGameObjectForImpression();
        
        /// <summary>
        /// Load the ad
        /// </summary>
        void LoadAd();

        /// <summary>
        /// Bind the native ad events
        /// </summary>
        /// <param name="textLoadL"></param>
        /// <param name="iconLoadL"></param>
        /// <param name="coverImageL"></param>
        void Bind(Action<INativeAdHandler> textLoadL, Action<INativeAdHandler> iconLoadL, Action<INativeAdHandler> coverImageL);

        /// <summary>
        /// Unbind the native ad events
        /// </summary>
        /// <param name="textLoadL"></param>
        /// <param name="iconLoadL"></param>
        /// <param name="coverImageL"></param>
        void UnBind(Action<INativeAdHandler> textLoadL, Action<INativeAdHandler> iconLoadL, Action<INativeAdHandler> coverImageL);
    }
}
