/*
 * Callback signatures and connection states for a server-sent-events client. Every delegate takes
 * the EventSource that raised it. OnRetryDelegate alone returns a bool, and OnStateChangedDelegate
 * receives both the old and the new States.
 */
namespace BestHTTP.ServerSentEvents
{
    public delegate void OnErrorDelegate(EventSource eventSource, string error);
    public delegate void OnEventDelegate(EventSource eventSource, Message message);
    public delegate void OnGeneralEventDelegate(EventSource eventSource);
    public delegate void OnMessageDelegate(EventSource eventSource, Message message);
    public delegate bool OnRetryDelegate(EventSource eventSource);
    public delegate void OnStateChangedDelegate(EventSource eventSource, States oldState, States newState);

    public enum States
    {
        Initial,
        Connecting,
        Open,
        Retrying,
        Closing,
        Closed
    }
}
