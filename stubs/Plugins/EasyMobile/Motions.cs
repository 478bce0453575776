// Stand-in of the EM motion components (Easy Mobile's UI motions): not the real plug-in. No animation
// runs: a motion's object is shown when it opens and hidden when it closes.
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

namespace EasyMobile
{
	// WindowManager imports this namespace; the motion components live in the global one.
	static class Namespace { }
}

public class EMMotionEvent : UnityEvent<string> { }

public class EMOpenCloseMotion : MonoBehaviour
{
	public string motionName;
	public EMMotionEvent onOpenStart = new EMMotionEvent();
	public EMMotionEvent onCloseStart = new EMMotionEvent();
	/// <summary>Above 0, an opened motion closes itself after this many seconds.</summary>
	public float closeAfterSeconds;
	bool opened;

	// Starts closed: hidden until it is opened.
	void Awake()
	{
		if (!opened) gameObject.SetActive(false);
	}

	internal void Open()
	{
		opened = true;
		gameObject.SetActive(true);
		onOpenStart.Invoke(motionName);
		if (closeAfterSeconds > 0)
		{
			CancelInvoke("Close");
			Invoke("Close", closeAfterSeconds);
		}
	}

	internal void Close()
	{
		onCloseStart.Invoke(motionName);
		opened = false;
		gameObject.SetActive(false);
	}
}

public static class EMMotionManager
{
	static EMOpenCloseMotion Find(string motionName) =>
		Object.FindObjectsOfType<EMOpenCloseMotion>(true).FirstOrDefault(m => m.motionName == motionName);

	public static void Open(string motionName) => Find(motionName)?.Open();
	public static void Close(string motionName) => Find(motionName)?.Close();
}

public class EMSimpleMotion : MonoBehaviour
{
	public void PlayMotion() => gameObject.SetActive(true);
}
