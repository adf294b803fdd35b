/*
 * Action names for analytics events, held as constants so callers share one spelling. LogEvent
 * takes the action as a plain string, so a misspelled literal would not be caught at compile time.
 */
namespace Valderix
{
    public static class AnalyticsActions
    {
        public const string START = "Start";
        public const string SUSPEND = "Suspend";
        public const string QUIT = "Quit";
        public const string CONNECT = "Connect";
        public const string SUCCESS = "Success";
        public const string FAILED = "Failed";
        public const string CHANGE = "Change";
        public const string USE = "Use";
        public const string TURN = "Turn";
        public const string CLICK = "Click";
        public const string SELECT = "Select";
        public const string CORRECT = "Correct";
        public const string WRONG = "Wrong";
        public const string GIVEUP = "GiveUp";
        public const string RESUME = "Resume";
    }
}
