/*
 * Writes one value of each supported primitive type through SecurePlayerPrefs and reads each back.
 * It then saves an object through SecureDataManager under the key "name", loads it with a second
 * manager and logs every value.
 */
using UnityEngine;

public class SecurePlayerPrefsDemo : MonoBehaviour {

	// Use this for initialization
	void Start () {
		SecPlayerPrefs.SecurePlayerPrefs.SetFloat("float", 0.1f);
		SecPlayerPrefs.SecurePlayerPrefs.SetBool("bool", true);
		SecPlayerPrefs.SecurePlayerPrefs.SetInt("int", 100);
		SecPlayerPrefs.SecurePlayerPrefs.SetString("string", "amazing!");
	
		Debug.Log(SecPlayerPrefs.SecurePlayerPrefs.GetFloat("float"));
		Debug.Log(SecPlayerPrefs.SecurePlayerPrefs.GetBool("bool"));
		Debug.Log(SecPlayerPrefs.SecurePlayerPrefs.GetInt("int"));
		Debug.Log(SecPlayerPrefs.SecurePlayerPrefs.GetString("string"));

		//or save serialized object
		var stats = new SecureplayerPrefsDemoClass();
		var manager = new SecPlayerPrefs.SecureDataManager<SecureplayerPrefsDemoClass>("name");
		stats.incremental = true;
		stats.playID = "tester";
		stats.type = 10;
		manager.Save(stats);

		var load = new SecPlayerPrefs.SecureDataManager<SecureplayerPrefsDemoClass> ("name");
		stats = load.Get ();

		Debug.Log (stats.incremental);
		Debug.Log (stats.type);
		Debug.Log (stats.playID);
	}
}

[System.Serializable]
public class SecureplayerPrefsDemoClass{
	/// <summary>
	/// XmlSerializer builds instances through this parameterless constructor, and these defaults
	/// are also what SecureDataManager returns when the key is absent.
	/// </summary>
	public SecureplayerPrefsDemoClass(){
		playID = string.Empty;
		type = 0;
		incremental = false;
	}

	/// <summary>
	/// XmlSerializer writes these public read/write properties as XML elements.
	/// </summary>
	public string playID{ get; set; }
	public int type { get;set; }
	public bool incremental{ get; set; }
}
