/*
 * Like IServerTime, but the callback pairs the DateTime with a bool.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IServerTimeChecker : IDisposable
    {
        void GetServerTime(Action<DateTime, bool> callback);
    }
}
