namespace WelbeVel.Tools
{
    public static class StringTools
    {
        /// <summary>
        /// First letter upper case, the rest lower case: "TIER" gives "Tier".
        /// </summary>
        public static string ToSentenceCase(string text)
        {
            if (string.IsNullOrEmpty(text))
            {
                return text;
            }

            return char.ToUpper(text[0]) + text.Substring(1).ToLower();
        }
    }
}
