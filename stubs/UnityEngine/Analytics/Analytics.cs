// Stand-in for Unity's UnityEngine.Analytics.Analytics and Gender: each call writes what it would send to the log.
namespace UnityEngine.Analytics
{
    public enum Gender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }

    public static partial class Analytics
    {
        public static void Transaction(string productId, decimal amount, string currency)
        {
            Debug.Log("Analytics: transaction " + productId + " " + amount + " " + currency);
        }

        public static void SetUserGender(Gender gender)
        {
            Debug.Log("Analytics: user gender " + gender);
        }

        public static void SetUserBirthYear(int birthYear)
        {
            Debug.Log("Analytics: user birth year " + birthYear);
        }
    }
}
