/*
 * Achievement identifier held as a const, so callers embed its value at compile time.
 */
using UnityEngine;

public static class GooglePlayServiceConfig
{
	public const string achievement_firstlogin = "ACHIEVEMENT_ID_PLACEHOLDER";
}
