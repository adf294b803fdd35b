using System;
using RSG;

/// <summary>
/// 
/// Promise Timer 的包裝，讓外部引用
/// 
/// 為什麼需要有一個 Timer
/// Callback Method -> 覺得跳頁流程會不好寫
/// 可以改成 Promise 以後
/// 原本
/// TaskA(
///		(parmaA)=>{
///			//內部執行的流程
///			TaskC(parmaB,()=>{TaskF})
///		})
/// 改成
/// TaskA(paramA)
///		.Then(()=>{
///			return TaskB(paramB);
///		})
///		.Then(()=>{
///			 return TaskC(paramC);
///		})
///
/// 用 Timer 來理解就是
/// 
/// SetTime(1f).Then(()=>{
///		Debug.Log("A");
/// }).Then(()=>{
///		Debug.Log("B");
/// }).Then(()=>{
///		Debug.Log("C");
/// })
/// 這樣就可以每秒去印一個字(只要流程設計的話
/// </summary>
public class TimerUtil : Singleton<TimerUtil>
{
		/// <summary>
		/// Advances only when Update below runs, by Time.deltaTime, so a timeScale of 0 pauses
		/// every pending wait.
		/// </summary>
		PromiseTimer _promiseTimer = new PromiseTimer();
	
		void Update()
		{
			_promiseTimer.Update(UnityEngine.Time.deltaTime);
		}

		/// <summary>
		/// Resolves on the first Update where elapsed time reaches waitSecond, so timing is
		/// frame-granular.
		/// </summary>
		public IPromise WaitFor(float waitSecond)
		{
			return _promiseTimer.WaitFor(waitSecond);
		}

		public IPromise WaitUntil(Func<RSG.TimeData, bool> predicate)
		{
			return _promiseTimer.WaitUntil(predicate);
		}

		public IPromise WaitWhile(Func<RSG.TimeData, bool> predicate)
		{
			return _promiseTimer.WaitWhile(predicate);
		}
}
