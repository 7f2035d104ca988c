/*
 * Stand-in for the share plugin: Share hands text, url and image to the device's share sheet;
 * here it is logged.
 */
using UnityEngine;

public static class SocialConnector
{
	public static void Share(string text, string url, string imagePath)
	{
		Debug.Log("SocialConnector.Share: " + text + " | " + url + " | " + imagePath);
	}
}
