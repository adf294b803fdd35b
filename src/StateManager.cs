/*
 * Parks game objects by name. SaveState deactivates an object, records it with its parent's name
 * and moves it under stateStorage. RestoreState takes a same-named object, moves the stored one
 * back under a parent found by that name, reactivates it and destroys the object passed in.
 * ClearStates destroys everything stored.
 */
using RSG;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class StateManager : Singleton<StateManager> {
	public GameObject stateStorage;

	private Dictionary<string, GameObject> _gameObjectStateMap = new Dictionary<string, GameObject>();
	private Dictionary<string, string> _gameObjectParentNameMap = new Dictionary<string, string>();

	public IPromise SaveState(GameObject go) {
		if (go == null) {
			return Promise.Resolved ();
		}

		var name = go.name;
		var state = getState (name);

		// Saving a different object under a name already stored replaces both entries.
		if (state != null && go != state) {
			_gameObjectStateMap [name] = go;
			_gameObjectParentNameMap [name] = go.transform.parent.name;
		} else {
			_gameObjectStateMap.Add (name, go);
			_gameObjectParentNameMap.Add (name, go.transform.parent.name);
		}

		go.SetActive (false);

		if (stateStorage != null) {
			go.transform.parent = stateStorage.transform;
		}

		// The returned promise resolves after a 0.1-second wait.
		return Singleton<TimerUtil>.Instance.WaitFor (0.1f);
	}

	public GameObject RestoreState(GameObject go) {
		if (go == null) {
			return null;
		}
		var state = getState (go.name);
		var parent = getParent (go.name);

		if (state == null) {
			return null;
		}

		// The parent is found by name at restore time; GameObject.Find searches only active
		// objects.
		var parentGo = GameObject.Find (parent);
		state.transform.parent = parentGo.transform;
		removeState(go.name);
		state.SetActive (true);
		// Example: a saved "Panel" comes back under its old parent when a new "Panel" is passed
		// in, and the new one is destroyed.
		GameObject.Destroy (go);
		return state;
	}

	public void ClearStates() {
		foreach(var item in _gameObjectStateMap) {
			GameObject.Destroy (item.Value);
		}
		_gameObjectStateMap.Clear ();
		_gameObjectParentNameMap.Clear ();
	}

	private GameObject getState(string goName) {
		GameObject state;
		if (!_gameObjectStateMap.TryGetValue (goName, out state)) {
			return null;
		}
		return state;
	}

	private string getParent(string goName) {
		string parent;
		if (!_gameObjectParentNameMap.TryGetValue (goName, out parent)) {
			return null;
		}
		return parent;
	}

	private bool removeState(string goName) {
		// Because && short-circuits, the parent entry is removed only when the object entry was.
		return _gameObjectStateMap.Remove (goName) && _gameObjectParentNameMap.Remove (goName);
	}
}
