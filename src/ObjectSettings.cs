using UnityEngine;

/// <summary>
/// Lets an object keep its shadows off when shadows are turned on in the settings.
/// </summary>
public class ObjectSettings : MonoBehaviour {

	public bool castShadows = true;
	public bool receiveShadows = true;
}
