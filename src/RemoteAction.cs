/*
 * Describes one server-sent call as a class name, a method name and arguments. Execute runs it
 * through reflection only when the class and method pair is in the whitelist.
 */
using System;
using System.Reflection;
using System.Collections.Generic;

public class RemoteAction
{
	/// <summary>
	/// Keys are exact class names and values are the method names allowed on them; for example,
	/// RemoteAction.Test passes, but any other RemoteAction method is refused.
	/// </summary>
	public Dictionary<string, string[]> WHITE_LIST_CLASS = new Dictionary<string, string[]>
	{
		{"AccountProviderManager", new string[]{"SignOut"}},
		{"RemoteAction", new string[]{"Test"}}
	};

	public bool needSignIn { get; set; }

	public int order { get; set; }

	public string className { get; set; }

	public string methodName { get; set; }

	/// <summary>
	/// Passed unchanged to Invoke, so the count and types must fit the target method.
	/// </summary>
	public object[] parameters;

	public void Execute()
	{
		if(isPermittedAction() == false)
		{
			return;
		}

		try
		{
			var classType = Assembly.GetExecutingAssembly().GetType(className);
			var method = classType.GetMethod(methodName);

			// A static method is invoked on the class, any other on its singleton Instance; an unknown
			// type or method, or any invocation error, is only logged.
			var target = method.IsStatic ? null : classType.GetProperty("Instance", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null, null);
			method.Invoke(target, parameters);
		}
		catch(Exception e)
		{
			UnityEngine.Debug.LogError("Execute Remote Action Fail:\n" + e.Message);
		}
	}

	private bool isPermittedAction()
	{
		// A null className is refused, and a methodName missing from the class's list gives
		// IndexOf -1, which is also refused.
		return className != null && WHITE_LIST_CLASS.ContainsKey(className) && Array.IndexOf<string>(WHITE_LIST_CLASS[className], methodName) > -1;
	}

	public static void Test(string testString = "")
	{
		ModalFactory.Instance.ShowTip("Test Remote Action!" + testString, null);
	}
}
