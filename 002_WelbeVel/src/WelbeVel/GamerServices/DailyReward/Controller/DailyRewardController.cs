/*
 * Decides whether a daily reward is due and advances a saved day counter when it is. Init stores
 * the rules in the model, loads the saved day and last reward time from the service, and stamps
 * the check time. Then Init, and OnTimeCheck on every time event, recompute availability and
 * refresh the view; if a reward is due they run CheckForReward before showing it.
 * CheckRewardResult compares the calendar dates of the check time and the last reward. SetRewarded
 * increments the day, raises OnRewarded and writes the day and the check time back through the
 * service; it resets instead once MaxDays is reached, if ResetAfterMaxDays is set. The model holds
 * the state all these steps share.
 */
using System;
using WelbeVel.GamerServices.DailyReward.Model;
using WelbeVel.GamerServices.DailyReward.Service;
using WelbeVel.GamerServices.DailyReward.View;
using WelbeVel.TimeTools;

namespace WelbeVel.GamerServices.DailyReward.Controller
{
    public class DailyRewardController : IDailyRewardController
    {
        private IDailyRewardModel model;
        private IDailyRewardView view;
        private IDailyRewardService service;

        /// <summary>
        /// Result of the last availability check made by Init or OnTimeCheck; CheckForReward does
        /// not update it.
        /// </summary>
        private bool rewardAvailable;

        /// <summary>
        /// When true, CheckRewardResult logs each branch it takes.
        /// </summary>
        private bool DEBUG = false;

        /// <summary>
        /// Starts true so that the first reward due in a session can advance the day.
        /// </summary>
        private bool onlyOnce = true;

        /// <summary>
        /// OnRewardedResult is raised on every CheckForReward with whether a reward is due;
        /// OnRewarded carries the day number after the increment.
        /// </summary>
        public event Action<bool> OnRewardedResult;
        public event Action<int> OnRewarded;

        public IDailyRewardModel Model
        {
            get
            {
                return model;
            }
            set
            {
                model = value;
            }
        }

        public IDailyRewardView View
        {
            get
            {
                return view;
            }
            set
            {
                view = value;
            }
        }

        public IDailyRewardService Service
        {
            get
            {
                return service;
            }
            set
            {
                service = value;
            }
        }

        public bool RewardAvailable
        {
            get
            {
                return rewardAvailable;
            }
            set
            {
                rewardAvailable = value;
            }
        }

        /// <summary>
        /// Model, view and service are dereferenced here, so they must be assigned first. The rules
        /// are set before the first check because CheckRewardResult reads them, and Load runs
        /// before it because the check compares the loaded date.
        /// </summary>
        public void Init(int maxDays, bool resetAfterAbscence, bool resetAfterMaxDays)
        {
            model.ResetAfterAbscence = resetAfterAbscence;
            model.ResetAfterMaxDays = resetAfterMaxDays;
            model.MaxDays = maxDays;

            this.Load();

            if(CheckSecureTime())
            {
                rewardAvailable = CheckRewardResult();

                UpdateView();

                if (rewardAvailable)
                    ShowAvailable();
            }

            // Claims raised by the view go straight to the model and do not pass through this
            // controller.
            view.ClaimReward += model.ClaimReward;
            
            TimeEvents.OnCheckResult += OnTimeCheck;
        }

        private void OnTimeCheck(HourCheckResult hourCheckResult)
        {
            // rewardAvailable is recomputed here, so the current date decides whether
            // ShowAvailable runs. CheckForReward then checks the dates again.
            if(CheckSecureTime())
            {
                rewardAvailable = CheckRewardResult();
                if (rewardAvailable)
                    onlyOnce = true;

                UpdateView();

                if (rewardAvailable)
                    ShowAvailable();
            }
        }

        public void CheckForReward()
        {
            // CheckRewardResult can call Reset, which saves, so this call may change stored
            // progress even when it reports false.
            if (CheckRewardResult())
            {
                onRewardedResult(true);

                SetRewarded();
            }
            else
            {
                onRewardedResult(false);
            }
        }

        public void Reset()
        {
            model.Reset();
            Save();
        }

        public void UpdateView()
        {
            view.UpdateView();
        }

        /// <summary>
        /// Reads the two values the reward check depends on.
        /// </summary>
        public void Load()
        {
            model.CurrentDay = service.LoadCurrentDay();
            model.LastRewardedTime = service.LoadLastRewardedDay();
        }

        public void Save()
        {
            service.SaveCurrentDay(model.CurrentDay);
            // This stores the time of the current check as the last rewarded day, in the model
            // and in the service.
            model.LastRewardedTime = model.SecureTime;
            service.SaveLastRewardedDay(model.SecureTime);
        }

        private void ShowAvailable()
        {
            CheckForReward();

            view.ShowAvailable();
        }

        /// <summary>
        /// Stamps the model with the local clock as the check time and always returns true, so the
        /// blocks it guards in Init and OnTimeCheck always run.
        /// </summary>
        private bool CheckSecureTime()
        {
            model.SecureTime = DateTime.Now;

            return true;
        }

        private void SetRewarded()
        {
            // The day advances at most once until a later time check finds a new reward due.
            // Other checks can still raise OnRewardedResult(true) without advancing it.
            if (!onlyOnce)
                return;

            onlyOnce = false;

            model.CurrentDay ++;
            onRewarded(model.CurrentDay);

            // When ResetAfterMaxDays is set, a count that reaches MaxDays is saved through Reset
            // instead of here.
            if (!model.ResetAfterMaxDays || model.CurrentDay < model.MaxDays)
            {
                this.Save();
            }

            // With MaxDays 7 and CurrentDay 6, the increment gives 7, OnRewarded(7) is raised and
            // progress is reset. With the flag off, the count keeps rising past 7 and each step is
            // saved.
            if (model.ResetAfterMaxDays && model.CurrentDay >= model.MaxDays)
            {
                this.Reset();
            }
        }

        private void onRewarded(int day)
        {
            if (OnRewarded != null)
                OnRewarded(day);
        }

        private void onRewardedResult(bool result)
        {
            if (OnRewardedResult != null)
                OnRewardedResult(result);
        }

        /// <summary>
        /// Day 0 means nothing has been collected yet, so a reward is due. A positive day compares
        /// calendar dates, and a negative day falls through to false.
        /// </summary>
        private bool CheckRewardResult()
        {
            if (DEBUG)
                UnityEngine.Debug.Log("DailyReward - @CheckForReward");

            if (model.CurrentDay == 0)
            {
                if (DEBUG)
                    UnityEngine.Debug.Log("RewardDay = 0 so return true.");

                return true;
            }
            else if (model.CurrentDay > 0)
            {
                if (DEBUG)
                    UnityEngine.Debug.Log("RewardDay is above 0, so look futher.");

                if (model.LastRewardedTime == DateTime.MinValue)
                {
                    if (DEBUG)
                        UnityEngine.Debug.Log("LastRewardedTime is DateTime.MinValue, so nothing changed. Return false for now!");

                    return false;
                }
                else if (model.LastRewardedTime != DateTime.MinValue)
                {
                    if (DEBUG)
                        UnityEngine.Debug.Log("LastRewardedTime is not DateTime.MinValue, so look futher.");

                    // Only dates count: a last reward on the 10th at 23:59 and a check on the 11th
                    // at 00:01 give a difference of 1.
                    int dayDifference = (model.SecureTime.Date - model.LastRewardedTime.Date).Days;

                    if (dayDifference > 0)
                    {
                        if (model.ResetAfterAbscence)
                        {
                            if (DEBUG)
                                UnityEngine.Debug.Log("ResetAfterAbsence is true, so check the difference between the two days: " + dayDifference);

                            // A difference of exactly 1 means consecutive days and pays out. A
                            // difference of 3, for example, means a day was missed, so progress is
                            // reset and nothing is due for this check.
                            if (dayDifference < 2)
                            {
                                if (DEBUG)
                                    UnityEngine.Debug.Log("Difference is less then 2, so its whithin 1 day!");

                                return true;
                            }
                            else
                            {
                                if (DEBUG)
                                    UnityEngine.Debug.Log("Difference is more then 2, so its more then 1 day! Reset progress and reward day one again.");

                                this.Reset();

                                return false;
                            }
                        }
                        else
                        {
                            if (DEBUG)
                                UnityEngine.Debug.Log("SecureTime DayOfYear is above of LastRewardedTime DayOfYear.");

                            if (DEBUG)
                                UnityEngine.Debug.Log("SecureTime DayOfYear: " + model.SecureTime.DayOfYear.ToString());

                            if (DEBUG)
                                UnityEngine.Debug.Log("LastRewardedTime DayOfYear: " +model.LastRewardedTime.DayOfYear.ToString());

                            return true;
                        }
                    }
                    else if (dayDifference < 0)
                    {
                        if (DEBUG)
                            UnityEngine.Debug.Log("SecureTime DayOfYear is under LastRewardedTime DayOfYear.");

                        if (DEBUG)
                            UnityEngine.Debug.Log("SecureTime DayOfYear: " + model.SecureTime.DayOfYear.ToString());

                        if (DEBUG)
                            UnityEngine.Debug.Log("LastRewardedTime DayOfYear: " + model.LastRewardedTime.DayOfYear.ToString());

                        return false;
                    }
                    else
                    {
                        if (DEBUG)
                            UnityEngine.Debug.Log("SecureTime DayOfYear is not above or under LastRewardedTime DayOfYear. Maybe its the same.");

                        if (DEBUG)
                            UnityEngine.Debug.Log("SecureTime DayOfYear: " + model.SecureTime.DayOfYear.ToString());

                        if (DEBUG)
                            UnityEngine.Debug.Log("LastRewardedTime DayOfYear: " + model.LastRewardedTime.DayOfYear.ToString());

                        return false;
                    }
                }
            }

            if (DEBUG)
                UnityEngine.Debug.Log("Don't qualify for a reward!");

            return false;
        }
    }
}
