namespace WelbeVel.Hub
{
    /// <summary>
    /// The building's upgrade page. ShopMenuUI shows it and hands it the building's data; the
    /// pages and addons below it read that data through PageBase.
    /// </summary>
    public class HubMenuUpgrade : PageBase
    {
    }
}
