/*
 * Holds the public, private and group message lists fetched from the server and tracks when
 * messages were last checked. RefreshAllMessages replaces all three lists and records the server's
 * last check time. The local last-check time is kept both in a field and, formatted with
 * DATE_TIME_FORMAT, in PreferenceManager. The getters hand out the live lists, so changes made by
 * callers affect the stored state. Deletion goes through DeleteMessage, which dispatches on the
 * message's runtime type.
 */
using System.Collections.Generic;
using RSG;

public class MessageCenter : Singleton<MessageCenter>
{
	private string DATE_TIME_FORMAT = "yyyy/MM/dd HH:mm:ss";

	private List<PublicMessage> pubMsgs = new List<PublicMessage>();
	private List<PrivateMessage> privateMsgs = new List<PrivateMessage>();
	private List<GroupMessage> groupMsgs = new List<GroupMessage>();

	private System.DateTime lastChkTimeRemote;
	private System.DateTime lastChkTimeLocal;

	public List<PublicMessage> GetPublicMessages()
	{
		return pubMsgs;
	}

	/// <summary>
	/// Any unparsable input, including the default empty string, falls back to the remote time when
	/// no local time has been stored yet, and to the current time otherwise; the chosen time is
	/// then stored.
	/// </summary>
	public void UpdateLastChkTimeLocal(string timestampString = "")
	{
		try {
			lastChkTimeLocal = System.DateTime.Parse(timestampString);
		} catch (System.Exception) {
			if (PreferenceManager.LastCheckMsgTime == string.Empty) {
				lastChkTimeLocal = lastChkTimeRemote; 
			} else {
				lastChkTimeLocal = System.DateTime.Now;
			}
		}
		PreferenceManager.LastCheckMsgTime = lastChkTimeLocal.ToString(DATE_TIME_FORMAT);
	}

	public System.DateTime LastCheckTimestampLocal()
	{
		try {
			// If the stored text cannot be parsed, the remote check time is stored and returned
			// instead.
			return System.DateTime.Parse(PreferenceManager.LastCheckMsgTime);
		} catch (System.Exception) {
			UpdateLastChkTimeLocal(lastChkTimeRemote.ToString(DATE_TIME_FORMAT));
		}
		return lastChkTimeLocal;
	}

	public List<PrivateMessage> GetPrivateMessages()
	{
		return privateMsgs;
	}

	public List<GroupMessage> GetGroupMessages()
	{
		return groupMsgs;
	}

	public IPromise DeletePublicMessage(int id)
	{
		return Promise.Resolved();
	}

	public IPromise DeletePrivateMessage(Message msg)
	{
		// The cast throws if msg is not a PrivateMessage; DeleteMessage only calls this for that
		// type.
		PrivateMessage pMsg = (PrivateMessage)msg;
		string msgType = pMsg.isGroupPrivateMessage ? PrivateMessage.SERVER_CLASS_NAME_GROUP_PRIVATE : PrivateMessage.SERVER_CLASS_NAME_PRIVATE;
		ValderixRequest req = APIMessage.DeletePrivateMessage(msgType, msg.id);
		// The response is not read and the message is not removed from privateMsgs; a later
		// refresh replaces the list.
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response => {
			return Promise.Resolved();
		});
	}

	public IPromise DeleteGroupMessage(int id)
	{
		return Promise.Resolved();
	}

	public IPromise DeleteMessage(Message message)
	{
		if (message is PublicMessage) {
			return DeletePublicMessage(message.id);
		}
		if (message is PrivateMessage) {
			return DeletePrivateMessage(message);
		}
		if (message is GroupMessage) {
			return DeleteGroupMessage(message.id);
		}

		return Promise.Resolved();
	}

	public IPromise RefreshAllMessages()
	{
		ValderixRequest req = APIMessage.AllMessages();
		return Singleton<RequestManager>.Instance.DoQuery(req).Then(response => {
			parseMessages(response.DataJSONObject());
			return Promise.Resolved();
		});
	}

	private void parseMessages(SimpleJSON.JSONNode data)
	{
		pubMsgs.Clear();
		privateMsgs.Clear();
		groupMsgs.Clear();

		// In real case there will always be an available last_check_timestamp since the user will
		// always have some type of historical data. However, in testing this isn't true, so
		// default checkTimeLocal to 99999 days ago.
		string strReadTimeRemote = (string)data["last_check_timestamp"];
		// A stored local time is kept; the remote time only seeds it when none has been saved.
		if (strReadTimeRemote != "null") {
			lastChkTimeRemote = System.DateTime.Parse(strReadTimeRemote);
			if (PreferenceManager.LastCheckMsgTime == string.Empty) {
				UpdateLastChkTimeLocal(strReadTimeRemote);
			}
		} else {
			System.DateTime dt = System.DateTime.Now.AddDays(-99999);
			UpdateLastChkTimeLocal(dt.ToString("yyyy/MM/dd hh:mm:ss"));
		}

		parsePublicMessage(data["public_msgs"]);
		parsePrivateMessage(data["private_msgs"]);
		parseGroupMessage(data["group_msgs"]);
	}

	private void parsePublicMessage(SimpleJSON.JSONNode data)
	{
		for (int i = 0; i < data.Count; i++) {
			pubMsgs.Add(PublicMessage.NewFromJSON(data[i]));
		}
	}

	private void parsePrivateMessage(SimpleJSON.JSONNode data)
	{
		for (int i = 0; i < data.Count; i++) {
			privateMsgs.Add(PrivateMessage.NewFromJSON(data[i]));
		}
	}

	private void parseGroupMessage(SimpleJSON.JSONNode data)
	{
		for (int i = 0; i < data.Count; i++) {
			groupMsgs.Add(GroupMessage.NewFromJSON(data[i]));
		}
	}
}
