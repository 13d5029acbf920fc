/*
 * A disposable connection: Connect returns a bool and gives its callback a NetworkStream, and
 * Error exposes a string.
 */
using System;
using System.Net.Sockets;
using UnityEngine;

namespace WelbeVel.Services.Api
{
    public interface IConnection : IDisposable
    {
        string Error { get; }

        bool Connect(Action<NetworkStream> callback);
    }
}
