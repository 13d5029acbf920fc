/*
 * Parses a date string into a DateTime.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IDateTimeParser
    {
        DateTime ParseDate(string resource);
    }
}
