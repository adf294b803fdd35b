/*
 * Category strings for LogTiming calls; refer to them through AnalyticsTImingCategories.
 */
namespace Valderix
{
    public static class AnalyticsTImingCategories
    {
        public const string REQUEST = "Request";
        public const string LOADING = "Loading";
    }
}
