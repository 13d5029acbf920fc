/*
 * A disposable server time fetch, reported as a DateTime and a string.
 */
using System;

namespace WelbeVel.Services.Api
{
    public interface IServerTime : IDisposable
    {
        void GetServerTime(Action<DateTime, string> callback);
    }
}
