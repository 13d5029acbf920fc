namespace WelbeVel.UI
{
    /// <summary>
    /// The menu registered for one MessageType: its menu id and its MessageMenu.
    /// </summary>
    public class MessageWindowsInfo
    {
        public string id;
        public MessageMenu messageMenu;
    }
}
