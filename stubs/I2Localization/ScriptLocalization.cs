// Stand-in for I2 Localization's I2.Loc.ScriptLocalization: looks terms up in LocalizationManager.
namespace I2.Loc
{
    public static partial class ScriptLocalization
    {
        public static string Get(string Term)
        {
            return LocalizationManager.GetTranslation(Term);
        }
    }
}
