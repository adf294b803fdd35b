/*
 * A plain pair of strings: a group name and its leaders' name.
 */
using UnityEngine;

public class Group{
	public string name;
	public string leadersName;
}
