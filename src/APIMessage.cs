/// <summary>
/// Builds the message requests: AllMessages calls the module URL itself, and DeletePrivateMessage
/// appends a type and a message id.
/// </summary>
public class APIMessage {

	public APIMessage ()
	{
	}

	public static string MODULE = ServerDef.HOST + "/api/messages/";

	public static ValderixRequest AllMessages()
	{
		return new ValderixRequest(MODULE, null);
	}
  
  public static ValderixRequest DeletePrivateMessage(string type, int msgID) {
    return new ValderixRequest(MODULE + "delete_private_msg/" + type + "/" + msgID, null);
  }
}
