namespace DaldeRio.Networking
{
    /// <summary>
    /// The answer to a clan info request.
    /// </summary>
    public class ClanInfo
    {
        public string clanName;
    }
}
