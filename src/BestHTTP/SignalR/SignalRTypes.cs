/*
 * Shared enums, delegates and interfaces for a SignalR client: connection and transport states,
 * message kinds, request kinds and protocol versions. It also defines the contracts for
 * authentication providers, hubs, JSON encoders and server messages. A connection reports state
 * changes through OnStateChanged with the old and new ConnectionStates. OnPrepareRequestDelegate
 * hands callers each outgoing HTTPRequest tagged with its RequestTypes value. Hubs send
 * ClientMessage calls and take in server messages through the IHub methods.
 */
using System.Collections.Generic;
using BestHTTP.SignalR.Messages;

namespace BestHTTP.SignalR
{
    public enum ConnectionStates
    {
        Initial,
        Authenticating,
        Negotiating,
        Connecting,
        Connected,
        Reconnecting,
        Closed
    }

    public enum MessageTypes
    {
        KeepAlive,
        Data,
        Multiple,
        Result,
        Failure,
        MethodCall,
        Progress
    }

    public delegate void OnClosedDelegate(Connection connection);
    public delegate void OnConnectedDelegate(Connection connection);
    public delegate void OnErrorDelegate(Connection connection, string error);
    public delegate void OnNonHubMessageDelegate(Connection connection, object data);
    public delegate void OnPrepareRequestDelegate(Connection connection, HTTPRequest req, RequestTypes type);
    public delegate void OnStateChanged(Connection connection, ConnectionStates oldState, ConnectionStates newState);

    public enum ProtocolVersions : byte
    {
        Protocol_2_0,
        Protocol_2_1,
        Protocol_2_2
    }

    public enum RequestTypes
    {
        Negotiate,
        Connect,
        Start,
        Poll,
        Send,
        Reconnect,
        Abort,
        Ping
    }

    public enum TransportTypes
    {
        WebSocket,
        ServerSentEvents,
        LongPoll
    }
}

namespace BestHTTP.SignalR.Authentication
{
    public interface IAuthenticationProvider
    {
        /// <summary>
        /// Success handlers receive only the provider; failure handlers also receive a reason
        /// string.
        /// </summary>
        event OnAuthenticationSuccededDelegate OnAuthenticationSucceded;
        event OnAuthenticationFailedDelegate OnAuthenticationFailed;

        bool IsPreAuthRequired { get; }

        void StartAuthentication();
        /// <summary>
        /// Lets the provider change each outgoing request; the RequestTypes value says which kind
        /// of request it is.
        /// </summary>
        void PrepareRequest(HTTPRequest request, RequestTypes type);
    }

    public delegate void OnAuthenticationFailedDelegate(IAuthenticationProvider provider, string reason);
    public delegate void OnAuthenticationSuccededDelegate(IAuthenticationProvider provider);
}

namespace BestHTTP.SignalR.Hubs
{
    public interface IHub
    {
        Connection Connection { get; set; }

        bool Call(ClientMessage msg);
        bool HasSentMessageId(ulong id);
        void Close();
        void OnMethod(MethodCallMessage msg);
        void OnMessage(IServerMessage msg);
    }

    public delegate void OnMethodCallCallbackDelegate(Hub hub, MethodCallMessage methodCall);
    /// <summary>
    /// Through params, handlers receive any number of method arguments as one object array.
    /// </summary>
    public delegate void OnMethodCallDelegate(Hub hub, string method, params object[] args);
    public delegate void OnMethodFailedDelegate(Hub hub, ClientMessage originalMessage, FailureMessage error);
    public delegate void OnMethodProgressDelegate(Hub hub, ClientMessage originialMessage, ProgressMessage progress);
    public delegate void OnMethodResultDelegate(Hub hub, ClientMessage originalMessage, ResultMessage result);
}

namespace BestHTTP.SignalR.JsonEncoders
{
    public interface IJsonEncoder
    {
        /// <summary>
        /// Encoding turns any object into a string, while decoding returns a name-to-value
        /// dictionary rather than a typed object.
        /// </summary>
        string Encode(object obj);
        IDictionary<string, object> DecodeMessage(string json);
    }
}

namespace BestHTTP.SignalR.Messages
{
    public interface IHubMessage
    {
        ulong InvocationId { get; }
    }

    public interface IServerMessage
    {
        MessageTypes Type { get; }
        void Parse(object data);
    }
}

namespace BestHTTP.SignalR.Transports
{
    public delegate void OnTransportStateChangedDelegate(TransportBase transport, TransportStates oldState, TransportStates newState);
}
