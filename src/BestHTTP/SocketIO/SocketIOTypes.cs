/*
 * Error codes, callback signatures, the JSON encoder contract and transport enums for a Socket.IO
 * client. This IJsonEncoder works on a List<object> payload in both directions. Callbacks receive
 * the socket, the packet and a params array of arguments.
 */
using System.Collections.Generic;

namespace BestHTTP.SocketIO
{
    public enum SocketIOErrors
    {
        UnknownTransport = 0,
        UnknownSid,
        BadHandshakeMethod,
        BadRequest,
        Internal,
        User,
        Custom
    }
}

namespace BestHTTP.SocketIO.Events
{
    public delegate void SocketIOAckCallback(Socket socket, Packet packet, params object[] args);
    public delegate void SocketIOCallback(Socket socket, Packet packet, params object[] args);
}

namespace BestHTTP.SocketIO.JsonEncoders
{
    public interface IJsonEncoder
    {
        List<object> Decode(string json);
        string Encode(List<object> obj);
    }
}

namespace BestHTTP.SocketIO.Transports
{
    public enum TransportStates
    {
        Connecting,
        Opening,
        Open,
        Closed,
        Paused
    }

    public enum TransportTypes
    {
        Polling,
        WebSocket
    }
}
