/*
 * Keeps scheduled tasks in a dictionary keyed by name and forwards start, stop and kill calls to
 * one task by name or to all of them. Killing also removes the entries, so a killed task must be
 * registered again. StartAllAsDaltetoTask wraps starting all tasks in a DaltetoTask, so it can run
 * as a step in a task chain.
 */
using I2.Loc;
using RSG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class ScheduledTaskManager {
	private Dictionary<string, ScheduledTask> scheduledTasks = new Dictionary<string, ScheduledTask>();

	public void RegisterScheduledTask(ScheduledTask scheduledTask) {
		string name = scheduledTask.name;
		// An empty name gets a random five-character name not yet used as a key, and that name is
		// written back to the task.
		if(name == string.Empty) {
			string randomStr = CommonUtil.GetRandomStringByGuid(5);
			while (scheduledTasks.ContainsKey(randomStr)) {
				randomStr = CommonUtil.GetRandomStringByGuid(5);
			}
			scheduledTask.SetName(randomStr);
			name = randomStr;
		} else if(scheduledTasks.ContainsKey(name)) {
			// A repeated non-empty name is ignored and the first registration stays.
			return;
		}
		scheduledTasks.Add(name, scheduledTask);
	}

	public ScheduledTask GetScheduledTask (string name) {
		ScheduledTask scheduledTask = null;
		// A missing name yields null, and the callers then do nothing.
		scheduledTasks.TryGetValue(name, out scheduledTask);
		return scheduledTask;
	}

	public void StartScheduledTask(string name) {
		var scheduledTask = GetScheduledTask(name);
		if(scheduledTask == null) {
			return;
		}
		scheduledTask.StartTask();
	}

	public void StopScheduledTask(string name) {
		var scheduledTask = GetScheduledTask(name);
		if(scheduledTask == null) {
			return;
		}
		scheduledTask.StopTask();
	}

	public void KillScheduledTask(string name) {
		var scheduledTask = GetScheduledTask(name);
		if(scheduledTask == null) {
			return;
		}
		scheduledTask.KillTask();
		scheduledTasks.Remove(scheduledTask.name);
	}

	public void StartAllScheduledTasks() {
		foreach(ScheduledTask scheduledTask in scheduledTasks.Values) {
			scheduledTask.StartTask();
		}
	}

	public void StopAllScheduledTasks() {
		foreach(ScheduledTask scheduledTask in scheduledTasks.Values) {
			scheduledTask.StopTask();
		}
	}

	public void KillAllScheduledTasks() {
		foreach(ScheduledTask scheduledTask in scheduledTasks.Values) {
			scheduledTask.KillTask();
		}
		scheduledTasks.Clear();
	}

	public DaltetoTask StartAllAsDaltetoTask() {
		// The tasks start only when the returned DaltetoTask executes, not when it is created.
		return new DaltetoTask (() => {
				StartAllScheduledTasks();
				return Promise.Resolved();
			}, ScriptLocalization.Get("DaltetoTask/Schedule/StartRefresh"), true);
	}
}
