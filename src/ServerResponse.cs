/*
 * Wraps a server reply parsed with SimpleJSON, keeping its status string and its data node.
 * HasError, ErrorCode and ErrorMessage read that node only when the status is "error" and return
 * empty strings otherwise.
 */
using UnityEngine;
using SimpleJSON;
using System;

public class ServerResponse
{
  public ServerResponse(WWW www) {
    JSONNode resultJSONObj = JSON.Parse(www.text);
    
    this.status = resultJSONObj["status"];
    this.data = resultJSONObj["data"];
  }

  public ServerResponse(string response) {
    JSONNode resultJSONObj = JSON.Parse(response);

    this.status = resultJSONObj["status"];
    this.data = resultJSONObj["data"];
  }

  private string status = string.Empty;
	public string Status
	{
		get
		{
			return status;
		}
		set
		{
			status = value;
		}
	}

	private object data;

  public object Data {
    get {
      return data;
    }
    set {
      data = value;
    }
  }

  public bool HasError {
    get {
      return Status == "error";
    }
  }

  public string ErrorCode {
    get {
      return HasError ? DataJSONObject()["code"].Value : String.Empty;
    }
  }
  
  public string ErrorMessage {
    get {
			return HasError ? DataJSONObject()["message"].Value : String.Empty;
    }
  }
  
  public JSONNode DataJSONObject() {
    // Casts Data back to a JSONNode, so the cast fails if Data has been set to another type.
    return (JSONNode) data;
  }
}
