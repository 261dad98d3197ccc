using UnityEngine;

 public static class GameObjectExtensions
{
	/// <summary>
	/// One static value shared by every GameObject, so setting it on one changes what all return.
	/// </summary>
	private static string _userData = string.Empty;

	public static string getUserData(this GameObject gameObject)
	{
		return _userData; 
	}

	public static void setUserData(this GameObject gameObject, string s)
	{
		_userData = s;
	}

}
