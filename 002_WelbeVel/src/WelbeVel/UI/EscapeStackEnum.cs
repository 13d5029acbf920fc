namespace WelbeVel.UI
{
    /// <summary>
    /// Escape priorities passed straight to EscapeHandler.Register as ints. Lower runs first, so
    /// the tutorial takes Escape before dialogues (5) and menus (20).
    /// </summary>
    public static class EscapeStackEnum
    {
        public const int TUTORIAL = 1;
    }
}
