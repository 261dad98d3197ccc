/*
 * Component storing a string, an int and a JSONObject on its GameObject.
 */
using UnityEngine;

public class UserData : MonoBehaviour
{
	public string data;
	public int data_i;
	public JSONObject json;

}
