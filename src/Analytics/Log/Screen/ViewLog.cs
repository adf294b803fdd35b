using UnityEngine;

namespace Analytics.Log.Screen {
	/// <summary>
	/// ViewLog
	/// 
	/// Screen log 的 base，直接繼承 IAnalyticsLog
	/// </summary>
	public abstract class ViewLog : IAnalyticsLog {
		protected string screenName;
		
		public ViewLog(string name)
		{
			// Null is stored as an empty string, so LogScreen receives "" rather than null.
			screenName = (string.IsNullOrEmpty(name) == false) ? name : "";
		}

        /// <summary>
        /// Log
        /// 
        /// Screen log 預設透過 LogScreen 觸發對應 analyticsLogger(Google Analytics v2) 中的 LogScreen
        /// override 並不會造成 base 任何影響
        /// </summary>
        /// <param name="analyticsLogger">預設是 Google Analytics v2</param>
        virtual public void Log(IAnalyticsLogger analyticsLogger) {
			// A null analyticsLogger throws NullReferenceException here.
			analyticsLogger.LogScreen(screenName);
		}
	}
}
