/*
 * Base for inbox messages. RestoreFromJSON reads id, title, content and timestamps from JSON
 * strings, and it marks the message read when it was created before MessageCenter's last local
 * check time.
 */
using SimpleJSON;
using System;

public class Message
{
  public int id = -1;
  public int senderGcId = -1;
  public string title = string.Empty;
  public string content = string.Empty;
  public DateTime createdAt = System.DateTime.Today;
  public DateTime updatedAt = System.DateTime.Today;

  public bool isRead;

  protected virtual void RestoreFromJSON(JSONNode data)
  {
    id = System.Convert.ToInt32((string)data["id"]);
    title = (string)data["title"];
    content = (string)data["content"];
    createdAt = System.DateTime.Parse((string)data["created_at"]);
    updatedAt = System.DateTime.Parse((string)data["updated_at"]);
    isRead = (DateTime.Compare(createdAt, MessageCenter.Instance.LastCheckTimestampLocal()) < 0);
  }
}
