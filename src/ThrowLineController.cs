using UnityEngine;

public class ThrowLineController : MonoBehaviour {

	// The throw line's trigger: the player running over it before the throw is a foul.
	public void OnTriggerEnter(Collider other)
	{
		if(other.transform == GameHandler.instance.player && !GameHandler.instance.thrown && !GameHandler.instance.failed)
		{
			GameHandler.instance.SetFailed();
			GameHandler.instance.IncrementStatistics("TotalOverSteps", 1);
			GameHandler.instance.OpenFailWindow();
		}
	}
}
