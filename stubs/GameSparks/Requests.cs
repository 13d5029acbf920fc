// Stand-in for GameSparks.Api.Requests and .Responses: requests that the absent game server cannot answer, answered from the request alone.
//
// There is no game server, so no request reaches one and no data is stored or made up. Each
// request answers at once through its Send callback, with an empty ScriptData. Decided per caller:
// - LogEventRequest: error {"server":"not available"}. Every caller (Shipyard, DivisionUI, both
//   MatchMakerUI) checks HasErrors and leaves its state unchanged on error.
// - AnalyticsRequest: error, likewise: MatchMakerUI.AnalyticsTest checks HasErrors and logs it.
// - AccountDetailsRequest: success with an empty ScriptData. NetworkAccount reads ScriptData without
//   checking for errors, so it gets an empty bag (SelectedShip absent).
using System;
using GameSparks.Core;

namespace GameSparks.Api.Responses
{
    public partial class GSTypedResponse
    {
        internal GSTypedResponse(GSData errors)
        {
            Errors = errors;
            ScriptData = new GSData();
        }

        public bool HasErrors
        {
            get { return Errors != null; }
        }

        /// <summary>Null when the request succeeded.</summary>
        public GSData Errors { get; private set; }

        public GSData ScriptData { get; private set; }

        internal static GSData ServerNotAvailable()
        {
            return new GSRequestData().AddString("server", "not available");
        }
    }

    public partial class LogEventResponse : GSTypedResponse
    {
        internal LogEventResponse(GSData errors) : base(errors) { }
    }

    public partial class AnalyticsResponse : GSTypedResponse
    {
        internal AnalyticsResponse(GSData errors) : base(errors) { }
    }

    public partial class AccountDetailsResponse : GSTypedResponse
    {
        internal AccountDetailsResponse(GSData errors) : base(errors) { }
    }
}

namespace GameSparks.Api.Requests
{
    using GameSparks.Api.Responses;

    /// <summary>An event with attributes for the server's event scripts.</summary>
    public partial class LogEventRequest
    {
        public LogEventRequest SetEventKey(string eventKey)
        {
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            return this;
        }

        public void Send(Action<LogEventResponse> callback)
        {
            if (callback != null)
            {
                callback(new LogEventResponse(GSTypedResponse.ServerNotAvailable()));
            }
        }
    }

    public partial class AnalyticsRequest
    {
        public AnalyticsRequest SetDurable(bool durable)
        {
            return this;
        }

        public AnalyticsRequest SetKey(string key)
        {
            return this;
        }

        public AnalyticsRequest SetData(GSData data)
        {
            return this;
        }

        public void Send(Action<AnalyticsResponse> callback)
        {
            if (callback != null)
            {
                callback(new AnalyticsResponse(GSTypedResponse.ServerNotAvailable()));
            }
        }
    }

    public partial class AccountDetailsRequest
    {
        public void Send(Action<AccountDetailsResponse> callback)
        {
            if (callback != null)
            {
                callback(new AccountDetailsResponse(null));
            }
        }
    }
}
