/*
 * Screen log for a view's start; it logs only the screen name.
 */
namespace Analytics.Log.Screen
{
	public class ViewStartLog : ViewLog
	{
		public ViewStartLog(string view) : base(view) { }
	}
}
