namespace WelbeVel.Upgrading
{
    /// <summary>
    /// Kind of an upgrade value. DialogueData names it through an alias; no member is used yet.
    /// </summary>
    public enum ValueType
    {
    }
}
