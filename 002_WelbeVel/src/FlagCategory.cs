/// <summary>
/// Category of a flag in the database (Database.Flag.FlagCat). The code names no category, so
/// none is listed.
/// </summary>
public enum FlagCategory
{
}
