using System;

namespace WelbeVel.Utility
{
    /// <summary>
    /// Which format to format the time.
    /// Uses special characters infront of time, meaning:
    /// SS = Seconds
    /// MM = Minutes
    /// HH = Hours
    /// DD = Days
    /// Default format is "SS" = "0"
    /// 
    /// H = Hour, one digit.
    /// HH = Hour two digits.
    /// M = Minute, one digit
    /// MM = Minute, two digits.
    /// S = Second, one digit.
    /// SS = Second, two digits.
    /// s = Milliseconds, one digit.
    /// ss = Milliseconds, two digits.
    ///
    /// Input: (TimeFormat.HHMMSS)(1337) // 1337 seconds
    /// Output String: "22:17"
    /// 
    /// Input: (TimeFormat.H_MM_s)(4224.4232) // 4224 seconds with 4232 milliseconds.
    /// Output String: "1_10_4"
    /// 
    /// You costomize everything i.e: 
    /// "{0}, boom {1}, boom {2}, boom {3}, boom {4}, boom {5}, boom {6}"
    /// </summary>
    public enum TimeFormat
    {
        /// <summary>
        /// One digit, example: "0"
        /// </summary>
        None,

        /// <summary>
        /// One digit seconds, example: "16"
        /// </summary>
        SSMs,

        /// <summary>
        /// Two digits seconds with two digits milliseconds, example "16.06"
        /// </summary>
        SSMsMs,

        /// <summary>
        /// Two digits seconds with three digits millisenconds, example: "16.056"
        /// </summary>
        SSMsMsMs,

        /// <summary>
        /// Two digits minutes and seconds, example: "16:02"
        /// </summary>
        MMSS,

        /// <summary>
        /// Two digits minutes and seconds with two digits milliseconds, example: "16:02.06"
        /// </summary>
        MMSSMs,

        /// <summary>
        /// Two digits minutes and seconds with three digits millisenconds, example: "16:02.056"
        /// </summary>
        MMSSMsMs,

        /// <summary>
        /// Two digts hours and one digit minutes, example: "16:2"
        /// </summary>
        HHMM,

        /// <summary>
        /// Two digts hours and two digit minutes, example: "16:02"
        /// </summary>
        HHMMSS,

        /// <summary>
        /// Two digts hours and two digit minutes with two digits seconds, example: "16:02:31"
        /// </summary>
        HHMMSSMs,

        /// <summary>
        /// Two digts hours and two digit minutes with two digits seconds with two digits milliseconds, example: "16:02:31.08"
        /// </summary>
        HHMMSSMsMs
    }
}
