/*
 * Makes the same LogScreen call as ViewStartLog; only the type differs.
 */
namespace Analytics.Log.Screen
{
	public class ViewStopLog : ViewLog
	{
		public ViewStopLog(string view) : base(view) { }
	}
}
