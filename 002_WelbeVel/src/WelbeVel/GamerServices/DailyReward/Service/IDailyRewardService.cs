using System;
using WelbeVel.Utility;

namespace WelbeVel.GamerServices.DailyReward.Service
{
    /// <summary>
    /// LoadSave handles persistence. Each Load method pairs with a Save method of the same type: an
    /// int day and a DateTime time. GetSecureTime and CheckInternetConnectivity answer
    /// synchronously.
    /// </summary>
    public interface IDailyRewardService
    {
        /// <summary>
        /// Loading from save.
        /// </summary>
        ILoadSave LoadSave { get; set; }

        /// <summary>
        /// Gets the time from the secure time service.
        /// </summary>
        DateTime GetSecureTime();

        /// <summary>
        /// Checks the internet connectivity.
        /// </summary>
        bool CheckInternetConnectivity();

        /// <summary>
        /// Loads the current day.
        /// </summary>
        int LoadCurrentDay();

        /// <summary>
        /// Loads the last rewarded day.
        /// </summary>
        DateTime LoadLastRewardedDay();

        /// <summary>
        /// Saves the current day.
        /// </summary>
        /// <param name="day">The current day</param>
        void SaveCurrentDay(int day);

        /// <summary>
        /// Saves the last rewarded day.
        /// </summary>
        /// <param name="time">The time to save</param>
        void SaveLastRewardedDay(DateTime time);
    }
}
