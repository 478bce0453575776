/*
 * Each frame, moves the main camera along z toward the target's z, keeping the camera's own x and
 * y.
 */
using UnityEngine;

public class CameraMovement : MonoBehaviour 
{
	public Transform target;
	public float speed;

	private Vector3 originalPos;
	private Vector3 newCameraPos;

	// Use this for initialization
	void Start () 
	{
		originalPos = Camera.main.transform.position;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(target == null)
		{
			return;
		}

		newCameraPos = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, target.position.z);

		// MoveTowards caps each step at speed times deltaTime and never overshoots the goal.
		Camera.main.transform.localPosition = Vector3.MoveTowards(Camera.main.transform.localPosition, newCameraPos, speed * Time.deltaTime);
	}
}
