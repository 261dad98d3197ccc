/*
 * Animator state behaviour that logs the animator and reassigns its object's position on leaving a
 * state.
 */
using UnityEngine;

public class MyState : StateMachineBehaviour 
{
	public override void OnStateExit(Animator animator,AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log ("call OnStateExit "+animator);
		animator.transform.gameObject.transform.position = animator.transform.position;
	}

}
