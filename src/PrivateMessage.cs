/*
 * Extends the base message parsing with sender and receiver ids, a group flag and template
 * substitution. %{key} tokens in title and content are replaced from JSON parameter strings, and
 * the sender_name parameter is also kept as senderShowName.
 */
using SimpleJSON;
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PrivateMessage : Message
{
  public const string SERVER_CLASS_NAME_PRIVATE = "PrivateMsg";
  public const string SERVER_CLASS_NAME_GROUP_PRIVATE = "Message";

  public bool isGroupPrivateMessage = false;

  public int sender_gc_id = -1;
  public int reciever_gc_id = -1;

  public string senderShowName = string.Empty;

  public static PrivateMessage NewFromJSON(JSONNode data)
  {
    PrivateMessage privateMessage = new PrivateMessage();
    privateMessage.RestoreFromJSON(data);
    return privateMessage;
  }

  protected override void RestoreFromJSON(JSONNode data)
  {
    base.RestoreFromJSON(data);

    // Set when the JSON's viewed field is absent or null.
    isGroupPrivateMessage = data["viewed"] == null;

    string send_gc_id_text = (string)data["sender_gc_id"];
    string reciever_gc_id_text = (string)data["reciever_gc_id"];

    // The ids stay -1 when the field is missing or holds the text "null".
    if (send_gc_id_text != null && send_gc_id_text != "null")
    {
      sender_gc_id = System.Convert.ToInt32(send_gc_id_text);
    }

    if (reciever_gc_id_text != null && reciever_gc_id_text != "null")
    {
      reciever_gc_id = System.Convert.ToInt32(reciever_gc_id_text);
    }

    title = makeReplaceParameter(title, (string)data["title_params"]);
    content = makeReplaceParameter(content, (string)data["content_params"]);
  }

  private string makeReplaceParameter(string orgText, string paramsText)
  {
    string REGEX_NUM_WORD = "%{(.*?)}";

    Regex reg = new Regex(REGEX_NUM_WORD, RegexOptions.IgnoreCase);

    JSONNode params_node = null;

    if (paramsText != null)
    {
      try
      {
        params_node = JSON.Parse(paramsText);
      }
      catch (System.Exception e)
      {
        Debug.Log(e.Message);
        return orgText;
      }
    }

    if (params_node == null)
      return orgText;

    // E.g. "%{count} items" with params {"count": "3"} becomes "3 items". Null params return the
    // text unchanged, and unparseable params are logged first and then also return it unchanged.
    MatchCollection mc = reg.Matches(orgText);

    foreach (Match m in mc)
    {
      // Strips the %, { and } characters to get the parameter name.
      string matchingKey = m.Value.Replace("%", string.Empty).Replace("{", string.Empty).Replace("}", string.Empty);

      if(matchingKey == "sender_name")
      {
        senderShowName = (string)params_node[matchingKey];
      }

      orgText = orgText.Replace(m.Value, (string)params_node[matchingKey]);
    }

    return orgText;
  }
}
