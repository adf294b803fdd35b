// Stand-in for BestHTTP (HTTP client plugin): empty declarations of the library types that the
// src/BestHTTP/**/*Types.cs files name in their delegates and interfaces; no game code uses them.
namespace BestHTTP
{
	public abstract class ConnectionBase { }
}

namespace BestHTTP.ServerSentEvents
{
	public class EventSource { }
	public class Message { }
}

namespace BestHTTP.SignalR
{
	public class Connection { }
	public enum TransportStates { Initial, Connecting, Started, Closing, Closed }
}

namespace BestHTTP.SignalR.Hubs
{
	public class Hub { }
}

namespace BestHTTP.SignalR.Messages
{
	public struct ClientMessage { }
	public class MethodCallMessage { }
	public class FailureMessage { }
	public class ProgressMessage { }
	public class ResultMessage { }
}

namespace BestHTTP.SignalR.Transports
{
	public abstract class TransportBase { }
}

namespace BestHTTP.SocketIO
{
	public class Socket { }
	public class Packet { }
}

namespace BestHTTP.WebSocket
{
	public class WebSocket { }
	public class WebSocketResponse { }
}

namespace BestHTTP.WebSocket.Frames
{
	public class WebSocketFrame { }
	public class WebSocketFrameReader { }
}
