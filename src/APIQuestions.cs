/// <summary>
/// Builds the request for a question's explanation, with the question id in the path.
/// </summary>
public class APIQuestions
{
  public static string MODULE = ServerDef.HOST + "/api/questions/";
  public static ValderixRequest Explanation(int questionId) {
    return new ValderixRequest(MODULE + "explanation/" + questionId.ToString(), null);
  }
}
