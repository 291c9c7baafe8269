using System;

namespace GoogleMobileAds.Api
{
    // CustomNativeEventArgs specifies args for the CustomNativeTemplateAd.CustomNativeCallback event 
    public class CustomNativeEventArgs : EventArgs
    {
        /// <summary>
        /// The ad that raised the custom native callback.
        /// </summary>
        public CustomNativeTemplateAd nativeAd { get; set; }
    }
}
