/// <summary>
/// Builds the ranking requests for territory and for problem solving. Both put a fetch count and a
/// period string in the path, and default to 50 entries and the normal period.
/// </summary>
public static class APIRankings
{
  public static string MODULE = ServerDef.HOST + "/api/rankings/";
  public const int DEFAULT_FECTH_COUNT = 50;
  public const string PERIOD_WEEK = "week_delta";
  public const string PERIOD_MONTH = "month_delta";
  public const string PERIOD_NORMAL = "normal";

  public static ValderixRequest Territory(int fetchCount = DEFAULT_FECTH_COUNT, string period = PERIOD_NORMAL) {
    return new ValderixRequest(MODULE + "territory/" + fetchCount + "/" + period, null);
  }

  public static ValderixRequest ProblemSolving(int fetchCount = DEFAULT_FECTH_COUNT, string period = PERIOD_NORMAL) {
    return new ValderixRequest(MODULE + "problem_solving/" + fetchCount + "/" + period, null);
  }
}
