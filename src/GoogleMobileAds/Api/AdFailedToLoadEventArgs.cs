using System;

namespace GoogleMobileAds.Api
{
    // AdFailedToLoadEventArgs is used in formats that don't have platform specific
    // classes (e.g banner view), so it can't use AdErrorEventArgs.
    public class AdFailedToLoadEventArgs : EventArgs
    {
        /// <summary>
        /// Text describing why the ad failed to load.
        /// </summary>
        public string Message { get; set; }
    }
}
