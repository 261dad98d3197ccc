using UnityEngine;

 public static class GameObjectExtensions
{
	/// <summary>
	/// Each object keeps its own value in its UserData component; one without it has none.
	/// </summary>
	public static string getUserData(this GameObject gameObject)
	{
		UserData ud = gameObject.GetComponent<UserData>();
		return ud != null ? ud.data : string.Empty; 
	}

	public static void setUserData(this GameObject gameObject, string s)
	{
		UserData ud = gameObject.GetComponent<UserData>();
		if (ud == null) {
			ud = gameObject.AddComponent<UserData>();
		}
		ud.data = s;
	}

}
