/*
 * Builds a message from server JSON using only the base Message parsing, so group_id keeps its
 * default of -1 after NewFromJSON.
 */
using SimpleJSON;

public class GroupMessage : Message
{
  public const string SERVER_CLASS_NAME = "Message";

  public int group_id = -1;

  public static GroupMessage NewFromJSON(JSONNode data)
  {
    GroupMessage message = new GroupMessage();
    message.RestoreFromJSON(data);
    return message;
  }

  protected override void RestoreFromJSON(JSONNode data)
  {
    base.RestoreFromJSON(data);
  }
}
