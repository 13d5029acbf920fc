using System;

namespace WelbeVel.Notification
{
    /// <summary>
    /// A scheduled local notification, kept as Xml. Time is the UTC ticks at which it is due.
    /// </summary>
    [Serializable]
    public class SavedNotification
    {
        public long Time;
        public string Title;
        public string Body;
    }
}
