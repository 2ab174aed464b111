using UnityEngine;

public static class NativeTools
{
	public static void OpenURL(string pURL)
	{
		Application.OpenURL(pURL);
	}
}

public static class BundleManager
{
	/// <summary>
	/// This app's store page.
	/// </summary>
	public static string AppLink()
	{
		return "https://play.google.com/store/apps/details?id=" + Application.identifier;
	}
}
