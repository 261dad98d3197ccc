using UnityEngine;

/// <summary>
/// A drop spot of a task: the target object's name, its position when the task was built, and the
/// "x,y" offset at which it is carried on the dragged item afterwards (null when it is not).
/// </summary>
public struct myTarget
{
	public string name;
	public Vector2 pos;
	public string extPos;

	public myTarget(string name, Vector2 pos, string extPos)
	{
		this.name = name;
		this.pos = pos;
		this.extPos = extPos;
	}
}
