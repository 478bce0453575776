using UnityEngine;

public class PlayerPreview : MonoBehaviour {

	public Transform javelinPosInHand;

	private GameObject javelin;

	/// <summary>
	/// Puts a copy of the selected javelin in the preview character's hand, in place of the old one.
	/// </summary>
	public void UpdatePreview(){
		if (javelin != null) {
			Destroy (javelin);
		}

		javelin = Instantiate (GameHandler.instance.javelinPrefab, javelinPosInHand.position, javelinPosInHand.rotation);
		javelin.transform.SetParent (javelinPosInHand, true);
	}
}
