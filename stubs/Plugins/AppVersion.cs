/*
 * Stand-in for the plugin that reads the app's version name from the Android package.
 */
using UnityEngine;

public static class AppVersion
{
	public static string GetAppVersionName()
	{
		return Application.version;
	}
}
