namespace Warships.UI
{
    /// <summary>
    /// The answer picked for one question of the feedback form; None until a toggle is chosen.
    /// </summary>
    public enum QuestionAwnser
    {
        None,
        Yes,
        Mabye,
        No
    }
}
