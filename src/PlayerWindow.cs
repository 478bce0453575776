/*
 * Holds the player window's text fields and rename field; DisableRename hides the rename field by
 * deactivating its object.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlayerWindow : MonoBehaviour {

	public Text playerLevelText;
	public Text nameText;
	public Text recordText;
	public Text totalThrowsText;
	public Text totalOverStepsText;
	public GameObject renameField;

	public void DisableRename(){
		renameField.SetActive (false);
	}
}
