using WelbeVel.Hub;

namespace WelbeVel.GemMine
{
    /// <summary>
    /// Gem mine settings of one building level: how many gems a run fills and how long it takes.
    /// </summary>
    public class GemMineTab : MenuTab
    {
        public int GemAmount = 5;
        public long MaxHours = 24;
    }
}
