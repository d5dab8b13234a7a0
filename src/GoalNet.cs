/*
 * Reports a goal to the controller when a GoalBall that hasn't already gone through the goal
 * enters this trigger.
 */
using UnityEngine;


public class GoalNet : MonoBehaviour
{
	[SerializeField]
	GoalController _controller;

	void OnTriggerEnter(Collider inCollider)
	{
		GoalBall goalBall = inCollider.GetComponent<GoalBall>();
		if (goalBall && !goalBall.GoneThroughGoal)
		{
			_controller.OnScoreGoal(goalBall);
		}
	}
}
