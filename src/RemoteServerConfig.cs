/*
 * Downloads a JSON config over HTTP and picks the entry matching the running platform and the
 * build country. It reads the version info and remote actions from that entry. It then either
 * shows a forced-upgrade dialog and rejects the promise, or runs the actions and resolves. Each
 * refresh clears the shared fields first, and ShowNewVersionTip and ForceUpgrade later read
 * serverVersion and downloadPath from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using RSG;
using BestHTTP;
using UnityEngine;
using Valderix.Exceptions;


public class RemoteServerConfig : Singleton<RemoteServerConfig>
{
	public bool isForceUpgrade;

	public bool hasNewVersion;

	public string serverVersion = string.Empty;

	//新的APP下載位置
	public string downloadPath = string.Empty;

	//記錄RemoteAction json
	public List<RemoteAction> remoteActions = new List<RemoteAction>();

	private const string SERVER_CONFIG_PATH = "https://config.example/UnityApp/config.json";

	/// <summary>
	/// 刷新遠端設定
	/// </summary>
	public IPromise RefreshServerConfig()
	{
		// Runs synchronously before the request, so values from a previous refresh never survive
		// into this one.
		resetAll();

		return new Promise((resolved, rejected) =>
		{
			Debug.Log("Do Refresh Remote Action");

			OnRequestFinishedDelegate onFinished = (request, response) =>
			{
				// Process the fetched datas.
				try
				{
					// If no platform and country entry matches, this returns null and the next
					// lines throw. That error, like any other parse or response error, is only
					// logged and the promise still resolves.
					var jsonNode = parseServerConfig(response.DataAsText);
					parseVersionInfo(jsonNode);
					parseRemoteActions(jsonNode["remote_actions"]);

					// Only a newer server version together with the force flag rejects the
					// promise, and in that case no remote action runs.
					if (isForceUpgrade && hasNewVersion)
					{
						ForceUpgrade();
						rejected(new ForceUpgradeException());
						return;
					}
					else
					{
						executeAllRemoteAction();
						resolved();
						return;
					}
				}
				catch (Exception ex)
				{
					Debug.Log("RefreshServerConfig:\n" + ex.Message);
					resolved();
					return;
				}
			};

			// The callback above fires when the request finishes, and only it settles the promise.
			var request = new HTTPRequest(new Uri(SERVER_CONFIG_PATH), onFinished);

			request.Send();
		});
	}

	/// <summary>
	/// 重設參數
	/// </summary>
	private void resetAll()
	{
		isForceUpgrade = false;
		hasNewVersion = false;
		serverVersion = string.Empty;
		downloadPath = string.Empty;
		remoteActions.Clear();
	}

	/// <summary>
	/// 執行所有改版設定
	/// </summary>
	private void executeAllRemoteAction()
	{
		foreach (RemoteAction remoteAction in remoteActions)
		{
			// An action that needs sign-in is skipped while the user is signed out, and the rest
			// still run in order.
			if (remoteAction.needSignIn)
			{
				if(AccountProviderManager.Instance.IsSignIn)
				{
					remoteAction.Execute();
				}
			}
			else
			{
				remoteAction.Execute();
			}
		}
	}

	/// <summary>
	/// 解析版本資訊
	/// </summary>
	private void parseVersionInfo(JSONNode jsonData)
	{
		isForceUpgrade = jsonData["is_force_upgrade"].AsBool;

		serverVersion = jsonData["current_version"];

		downloadPath = jsonData["download_path"];

		// Must run after serverVersion is set, because the comparison reads it.
		hasNewVersion = hasNewerVersion();
	}

	/// <summary>
	/// 解析遠端改版設定
	/// </summary>
	/// <param name="jsonData">json node</param>
	private void parseRemoteActions (JSONNode jsonData)
	{
		for (int i = 0; i < jsonData.Count; i++)
		{
			RemoteAction remoteAction = new RemoteAction ();
			remoteAction.needSignIn = jsonData [i] ["need_signin"].AsBool;
			remoteAction.order = jsonData[i]["order"].AsInt;
			remoteAction.className = jsonData [i] ["class_name"];
			remoteAction.methodName = jsonData [i] ["method_name"];

			var parameters = jsonData[i]["parameters"];
			// Parameters arrive as strings; an empty list gives a null argument array.
			var parameterArray = parameters.Count > 0 ? new object[parameters.Count] : null;

			for (int n = 0; n < parameters.Count; n++)
			{
				parameterArray[n] = parameters[n].Value;
			}

			remoteAction.parameters = parameterArray;

			remoteActions.Add (remoteAction);
		}

		// OrderBy is stable, so actions with equal order keep their JSON order.
		remoteActions = remoteActions.OrderBy(a => a.order).ToList();
	}

	/// <summary>
	/// 解析jsonText
	/// </summary>
	/// <param name="jsonText">server return raw data</param>
	/// <returns>JSONNode "config" part</returns>
	private JSONNode parseServerConfig(string jsonText)
	{
		JSONNode configNode = null;
		JSONNode raw = JSON.Parse(jsonText);

		for (int i = 0; i < raw.Count; i++)
		{  
			if (configNode != null) { break; }

			string platform = raw[i]["platform"];

			// The platform is compared to Application.platform's enum name, and the country to
			// BuildConfig's Country. The first match wins, and the check at the top of the outer
			// loop stops the scan.
			if (platform.Equals(Application.platform.ToString()))
			{
				
				for (int j = 0; j < raw[i]["info"].Count; j++) 
				{
					string country = raw[i]["info"][j]["country"];
					if (country.Equals(BuildConfig.Instance.Country))
					{
						configNode = raw[i]["info"][j]["config"];
						break;
					}
				}
			}
		}

		return configNode;
	}

	/// <summary>
	/// 比較本機程式版本 與 server設定版本 差異
	/// </summary>
	/// <returns>true 需升級 false 不需升級</returns>
	private bool hasNewerVersion()
	{
		try
		{
			string[] serverVersionCode = serverVersion.Split('.');
			string[] localVersionCode = AppInfo.Instance.BundleVersion.Split('.');

			int[] newestVersion = Array.ConvertAll(serverVersionCode, s => int.Parse(s));
			int[] localVersion = Array.ConvertAll(localVersionCode, s => int.Parse(s));

			// Compares major, minor, then patch. For example, server "1.2.10" against local
			// "1.2.9" returns true because 10 is greater than 9. A version with fewer than three
			// parts or a non-numeric part throws, which is logged, and the result is false. Parts
			// beyond the third are ignored.
			if (newestVersion[0] > localVersion[0])
			{
				return true;
			}
			if (newestVersion[0] == localVersion[0] && newestVersion[1] > localVersion[1])
			{
				return true;
			}
			if (newestVersion[0] == localVersion[0] && newestVersion[1] == localVersion[1] && newestVersion[2] > localVersion[2])
			{
				return true;
			}
		}
		catch (Exception e)
		{
			Debug.LogError("Server Newest Version Code Error:\n" + e.Message);
		}

		return false;
	}

	/// <summary>
	/// 網路檢查到有新版本 提示
	/// </summary>
	public void ShowNewVersionTip(UnityEngine.Events.UnityAction actionNormal = null)
	{
		ModalFactory.Instance.ShowConfirm(Modal.ConfirmType.YesNo,
		"version:" + serverVersion + "\n" + I2.Loc.ScriptLocalization.Get("Global/NewVersionTip", false),
		() => {
			// Yes opens the download page and then runs the callback; No runs only the callback.
			Application.OpenURL(downloadPath);
			if(actionNormal != null) { actionNormal(); }
		},
		actionNormal);
	}

	/// <summary>
	/// 需強制更新
	/// </summary>
	public void ForceUpgrade()
	{
		ModalFactory.Instance.ShowTip(
			I2.Loc.ScriptLocalization.Get("Global/VersionNotCorrectException", false),
		() =>
		{
			Application.OpenURL(downloadPath);
			// Closing the tip opens the download page and then quits the app.
			Application.Quit();  
		});
	}

}
