/*
 * Each time it is enabled, moves this object after all its siblings.
 */
using UnityEngine;

public class BringToFront : MonoBehaviour 
{

	void OnEnable()
	{
		transform.SetAsLastSibling();
	}
}
