using UnityEngine;

public class PlayerController : MonoBehaviour {

	public GameObject javelinPosInHand;
	public AudioSource audioSource;
	public float movementForce = 2f;

	/// <summary>
	/// One running step: a push forward along z.
	/// </summary>
	public void AddMovementForce(){
		GetComponent<Rigidbody> ().AddForce (Vector3.forward * movementForce, ForceMode.Impulse);
	}
}
