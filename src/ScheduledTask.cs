/*
 * Repeats a promise-returning task every Interval seconds through TimerUtil waits. StartTask turns
 * it on and starts the loop once; StopTask only pauses runs while the loop keeps waiting, and
 * KillTask ends the loop at its next cycle with a rejected promise.
 */
using RSG;
using UnityEngine;
using OnePF;
using System;
using I2.Loc;

public class ScheduledTask{

    public const int MINUTE = 60;
    public const int THREE_MINUTES = 180;
    public const int FIVE_MINUTES = 300;
    public const int TEN_MINUTES = 600;
    public const int FIFTEEN_MINUTES = 900;
    public const int HALF_HOUR_MINUTES = 1800;

    public delegate IPromise ExecuteTask();

	private bool _isOn;
	private bool _isStarted;
	private bool _isKilled;
	private string _name = string.Empty;

    public int Interval = MINUTE;
    public ExecuteTask task;

	public ScheduledTask(){
	}

    public ScheduledTask(ExecuteTask task, int interval = MINUTE, string name = ""){
        this.SetExecuteTask (task);
        this.SetInterval (interval);
		this.SetName (name);
	}

	public string name {
		get { return _name; }
	}

	public void SetName(string name){
		_name = name;
	}

	public void SetInterval(int interval){
		this.Interval = interval;
	}

	public void SetExecuteTask(ExecuteTask aTask){
        this.task = aTask;
	}

    public IPromise StartTask(){

        _isOn = true;

		// A second StartTask only re-enables runs and returns a resolved promise, so only the
		// first call's promise follows the loop, settling only by rejection once the task is
		// killed.
		if (_isStarted) {
            return Promise.Resolved();
		}

        _isStarted = true;
		return refreshPeriodically ();
	}

	public void StopTask(){
        _isOn = false;
	}

	public void KillTask(){
        _isKilled = true;
	}

	private IPromise refreshPeriodically(){

		// The kill flag is checked only before each wait, so a task killed during a wait still
		// runs once more if it is on.
		if (_isKilled) {
			return onScheduledTaskKilled ();
		}

        return Singleton<TimerUtil>.Instance.WaitFor(Interval).Then(() => {
            // The task runs only if the task is on when the wait ends; a failed run is dropped and
            // the next one follows after the interval.
            return !_isOn ? Promise.Resolved(): task().Catch(err => {});
        }).Then(() => refreshPeriodically());
    }

	private IPromise onScheduledTaskKilled(){
		string name = (_name == string.Empty) ? "Scheduled task is killed" : "Scheduled task " + _name + " is killed";
		return Promise.Rejected (new Exception (name));
	}
}
