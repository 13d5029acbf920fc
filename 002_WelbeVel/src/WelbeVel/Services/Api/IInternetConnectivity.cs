using System;

namespace WelbeVel.Services.Api
{
    /// <summary>
    /// A synchronous bool check, disposable like the other service interfaces.
    /// </summary>
    public interface IInternetConnectivity : IDisposable
    {
        /// <summary>
        /// Checks the internet connectivity.
        /// </summary>
        bool HasInternetConnectivity();
    }
}
