// Stand-in for OpenIAB (OnePF in-app billing): src only imports the namespace (ScheduledTask.cs) and calls
// nothing in it, so only the namespace is declared. No store is here: nothing is ever paid.
namespace OnePF
{
	internal static class OpenIAB { }
}
