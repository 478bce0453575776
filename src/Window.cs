using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// A window that WindowManager opens by id. The flags say how it behaves on the stack.
/// </summary>
public class Window : MonoBehaviour {

	public string id;
	public bool closeOnBack = true;
	public bool useDim = true;
	public bool pauseWhenOpen;

	public UnityEvent onOpen = new UnityEvent ();
	public UnityEvent onClose = new UnityEvent ();
}
