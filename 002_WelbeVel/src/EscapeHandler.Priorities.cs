using WelbeVel.UI;

/// <summary>
/// Named priorities for Register and UnRegister, alongside the plain numbers other callers pass.
/// Lower runs first: the tutorial (1) before dialogues (5) and a held scroll item (14) before the
/// menus (20).
/// </summary>
public partial class EscapeHandler
{
    public static class Priority
    {
        public const int Tutorial = EscapeStackEnum.TUTORIAL;

        /// <summary>
        /// A held scroll item's press, ended by Escape; the same number PowerUpScrollItem passes.
        /// </summary>
        public const int MenuMethod = 14;
    }

    public static class Position
    {
        /// <summary>
        /// An overlay over the menu, such as a held part; the same slot as Priority.MenuMethod.
        /// </summary>
        public const int Overlay = Priority.MenuMethod;
    }
}
