/*
 * Manages UI windows as a stack whose last element is the window on top. OpenWindow looks a window
 * up by its Window id, shows it, plays its open motion, brings it to the front, optionally pauses
 * time and pushes it. CloseWindow reverses this and pops it, and when the stack empties it hides
 * the banner ad and processes notifications. Escape drives GoBack, which closes the top window and
 * reopens the one beneath. currentWindow and the time scale are shared state set and reset by both
 * paths.
 */
using UnityEngine;
using System.Collections.Generic;
using EasyMobile;
using System.Linq;
using UnityEngine.UI;

public class WindowManager : MonoBehaviour {

	private static WindowManager _instance;

	[HideInInspector]
	public GameObject continueButton;
	public GameObject panelDim;
	public GameObject[] windows;
	/// <summary>
	/// Name of the last window opened, cleared on close; with an empty stack Escape opens the main
	/// menu only when this is empty, so a window opened without stacking blocks it.
	/// </summary>
	string currentWindow;

	[HideInInspector]
	public List<Window> windowStack = new List<Window> ();

	/// <summary>
	/// Lazily resolves the single instance: an existing scene object first, otherwise a new
	/// persistent GameObject carrying this component.
	/// </summary>
	public static WindowManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(WindowManager)) as WindowManager;

				// If it is still null, create a new instance
				if (_instance == null) {
					GameObject obj = new GameObject ("_WindowManager");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent (typeof(WindowManager)) as WindowManager;
				}
			}
			return _instance;
		}
	}

	private void Awake(){
		panelDim.SetActive (false);
		foreach (var window in windows) {
			if (window == null)
				continue;

			if (!window.activeInHierarchy) {
				window.SetActive (true);
			}
		}
	}

	private void Start(){
        AdsManager.instance.RequestInterstitial(Constants.defaultInterstitialAdId);
	}

	private void Update(){
		if (Input.GetKeyUp (KeyCode.Escape)) {
			if(windowStack.Count > 0){
				GoBack ();
			} else if(string.IsNullOrEmpty(currentWindow)){
				GameHandler.instance.OpenMainMenu ();
			}
		}
	}

	public Window GetCurrentWindow(){
		Window window = null;

		if (windowStack.Count > 0) {
			window = windowStack [windowStack.Count - 1];
		}

		return window;
	}

    /// <summary>
    /// Example: with stack [A, B] and B.closeOnBack true, B is closed and removed, then A is
    /// reopened with toStack true and closePrevious false. A is already in the stack, so it is not
    /// added again. A top window with closeOnBack false makes Back do nothing.
    /// </summary>
    public void GoBack() {
        Debug.Log("GoBack");
        if (windowStack.Count > 0) {
            var window = windowStack[windowStack.Count - 1];
            if (window.closeOnBack) {
                CloseWindow(window.id);

                if (windowStack.Count > 0) {
                    window = windowStack[windowStack.Count - 1];
                    OpenWindow(window.id, true, false);
                }
            }
        }
    }

    public void OpenAll() {
        Debug.Log("OpenAll");

        if (panelDim.activeInHierarchy) {
            panelDim.SetActive(false);
        }

        foreach (var window in windows) {
            if (!window.activeInHierarchy) {
                window.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resets regardless of the stack: hides all windows and the dim without playing motions, hides
    /// the banner, unpauses time and empties the stack; onClose handlers are not invoked.
    /// </summary>
    public void CloseAll() {
        Debug.Log("CloseAll");

        if (panelDim.activeInHierarchy) {
            panelDim.SetActive(false);
        }

        foreach (var window in windows) {
            if (window.activeInHierarchy) {
                window.SetActive(false);
            }
        }

		AdsManager.instance.HideBanner (true);

        Time.timeScale = 1;
		currentWindow = string.Empty;
        if (windowStack != null) {
            windowStack.Clear();
        }
    }

	/// <summary>
	/// Shows and fronts a window and plays its open motion without touching the stack, dim, pause
	/// or currentWindow.
	/// </summary>
	internal void OpenWindowTimed (Window win)
	{
		if (!win.gameObject.activeInHierarchy) {
			win.gameObject.SetActive (true);
		}

		win.transform.SetAsLastSibling ();

		EMOpenCloseMotion openCloseMotion = win.gameObject.GetComponent<EMOpenCloseMotion> ();
		if (openCloseMotion != null) {

			EMMotionManager.Open (openCloseMotion.motionName);

		}
	}

	public void OpenWindow(string windowName){
        OpenWindow(windowName, true, true);
    }

    public void OpenWindow(string windowName, bool toStack = true, bool closePrevious = true, bool useSound = false){
        Debug.Log("OpenWindow: " + windowName);

		// The previous top only has its close motion started and input disabled; it stays in the
		// stack so GoBack can reopen it.
		if(windowStack.Count > 0 && closePrevious){
			Window prevWindow = GetCurrentWindow ();

			EMOpenCloseMotion openCloseMotion = prevWindow.gameObject.GetComponent<EMOpenCloseMotion>();
			if(openCloseMotion != null){
				EMMotionManager.Close (openCloseMotion.motionName);
			}

			CanvasGroup cg = prevWindow.gameObject.GetComponent<CanvasGroup>();
			if(cg != null){
				cg.interactable = false;
			}
		}

		Window w = null;

		// Matches the Window id against the trimmed name; the first match wins.
		GameObject go = windows.FirstOrDefault (x => x.GetComponent<Window> ().id == windowName.Trim ());
        if (go != null) {
            w = go.GetComponent<Window>();
        }
		if(w != null){
            if (useSound) {
                GameHandler.instance.PlayMenuOpenSound();
            }

            if (!go.activeInHierarchy) {
                go.SetActive(true);
            }

			// Being the last sibling draws it above the other windows under the same parent.
			go.transform.SetAsLastSibling ();

			EMOpenCloseMotion openCloseMotion = go.GetComponent<EMOpenCloseMotion>();
			if(openCloseMotion != null){
				if(w.useDim){
					// Removing before adding keeps ShowDim subscribed once however many times the
					// window opens.
					openCloseMotion.onOpenStart.RemoveListener (ShowDim);
					openCloseMotion.onOpenStart.AddListener (ShowDim);
				}

				EMMotionManager.Open (openCloseMotion.motionName);
			}

			CanvasGroup cg = w.gameObject.GetComponent<CanvasGroup>();
			if(cg != null){
				cg.interactable = true;
			}

            // continueButton keeps its previous value when the opened window has no child named
            // ContinueButton.
            Transform target = go.transform.Find("ContinueButton");
            if (target != null) {
                continueButton = target.gameObject;
            }

			AdsManager.instance.RequestAndShowBanner (false);

			if (w.pauseWhenOpen) {
				Time.timeScale = 0;
			}

			currentWindow = windowName;

			// A window already in the stack keeps its position; reopening it does not move it to
			// the top.
			if (!windowStack.Contains (w) && toStack) {
				windowStack.Add (w);
			}

			if (w.onOpen != null) {
				w.onOpen.Invoke ();
			}
		}else{
            Debug.LogFormat("OpenWindow: Unable to find window: {0}", windowName);
        }
    }

	/// <summary>
	/// Takes the motion name so it can subscribe to the motion events; the name is ignored.
	/// </summary>
	void ShowDim (string motionName)
	{
		ShowDim ();
	}

    public void CloseCurrentWindow(){
		Window currentWindow = GetCurrentWindow ();

		if (currentWindow == null) {
			return;
		}

		CloseWindow (currentWindow.id);
	}

	private void EnableWindow(GameObject go){
		if (!go.activeInHierarchy) {
			go.SetActive (true);
		}
	}

	private void DisableWindow(GameObject go){
		if (go.activeInHierarchy) {
			go.SetActive (false);
		}
	}

	public void ShowDim(){
		panelDim.SetActive (true);
	}

	public void HideDim(){
		panelDim.SetActive (false);
	}

	internal void CloseWindow (string windowName, bool useSound = false)
	{
        Debug.Log("CloseWindow: " + windowName);

		// onClose is invoked on whichever window is on top, which is the named window only when it
		// is the top one.
		Window topWindow = GetCurrentWindow ();
		if (windowStack.Count > 0) {
			if (topWindow.onClose != null) {
				topWindow.onClose.Invoke ();
			}
		}

        Window w = null;

		GameObject go = windows.FirstOrDefault (x => x.GetComponent<Window> ().id == windowName.Trim());
		if(go != null){
			w = go.GetComponent<Window>();
		}

		if(w != null){
            if (useSound) {
                GameHandler.instance.PlayMenuCloseSound();
            }

            EMOpenCloseMotion openCloseMotion = go.GetComponent<EMOpenCloseMotion>();
			if(openCloseMotion != null){
				if(w.useDim){
					openCloseMotion.onCloseStart.RemoveListener (HideDim);
					openCloseMotion.onCloseStart.AddListener (HideDim);
				}

				EMMotionManager.Close (openCloseMotion.motionName);
			} else if(go.activeInHierarchy) {
				go.SetActive (false);
			}

			currentWindow = string.Empty;

			if (w.pauseWhenOpen) {
				Time.timeScale = 1;
			}

			// Removes the window wherever it sits, so closing by name can take it out of the
			// middle of the stack.
			windowStack.Remove (w);
		}

		if(windowStack.Count <= 0){
			AdsManager.instance.HideBanner (true);

			NotificationManager.instance.ProcessNotifications ();
		}
    }

	void HideDim (string motionName)
	{
		HideDim();
	}

    public void ClearStack(){
        if(windowStack == null){
            return;
        }

        windowStack.Clear();
    }

	/// <summary>
	/// With an empty stack the window opens normally. Otherwise it is placed at the bottom of the
	/// stack without being shown, so successive GoBack calls reopen it last. A window already in
	/// the stack is left where it is.
	/// </summary>
	internal void OpenIfNoOtherWindowOpenOtherwiseMoveToBottom (string windowName, bool toStack = true, bool closePrevious = true, bool useSound = false)
	{
		GameObject go = windows.FirstOrDefault (x => x.GetComponent<Window> ().id == windowName.Trim ());

		if (go == null) {
			return;
		}

		Window w = go.GetComponent<Window> ();
		if (w == null) {
			return;
		}

		if(windowStack.Count <= 0){
			OpenWindow (windowName, toStack, closePrevious, useSound);
		}else if (windowStack.Count > 0 && !windowStack.Contains (w)) {
			windowStack.Insert (0, w);
		}
	}

}
