/*
 * A disposable reader that turns a Stream into a response string.
 */
using System;
using System.IO;

namespace WelbeVel.Services.Api
{
    public interface IStreamResponse : IDisposable
    {
        string GetResponse(Stream stream);
    }
}
