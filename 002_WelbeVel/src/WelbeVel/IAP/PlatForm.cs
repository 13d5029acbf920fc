namespace WelbeVel.IAP
{
    /// <summary>
    /// PlatForm determines which app store the specific build should originate from.
    /// </summary>
    public enum Platform
    {
        /// <summary>
        /// Android selects the Google Play Store and prependes android. to all produt IDs.
        /// </summary>
        Android,

        /// <summary>
        /// Iphone selects the Apple App Store and does not modify product IDs.
        /// </summary>
        Iphone,

        /// <summary>
        /// Windows Phone 8 selects the Microsoft Windows Store and prepends wp8. to all product IDs.
        /// </summary>
        WindowsPhone
    }
}
