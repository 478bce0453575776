using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shows messages one at a time in its panel. While windows are open they wait in the queue until the
/// last window closes, unless they are asked to show at once.
/// </summary>
public class NotificationManager : MonoBehaviour {

	private static NotificationManager _instance;

	public enum NotificationType {
		Normal,
		Warning
	}

	public GameObject panel;
	public Text messageText;
	public Text abilityText;
	public Color normalColor = Color.white;
	public Color warningColor = Color.red;
	public float showSeconds = 3f;

	private class Notification {
		public string message;
		public NotificationType type;
	}

	private List<Notification> queue = new List<Notification> ();
	private Coroutine showing;

	public static NotificationManager instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType (typeof(NotificationManager)) as NotificationManager;

				if (_instance == null) {
					GameObject obj = new GameObject ("_NotificationManager");
					DontDestroyOnLoad (obj);
					_instance = obj.AddComponent (typeof(NotificationManager)) as NotificationManager;
				}
			}
			return _instance;
		}
	}

	public void AddNotification(string message, NotificationType type, bool showNow = false){
		Notification notification = new Notification { message = message, type = type };

		if (showNow) {
			// Goes before the others and replaces the message on screen.
			queue.Insert (0, notification);
			if (showing != null) {
				StopCoroutine (showing);
				showing = null;
			}
			ProcessNotifications ();
		} else {
			queue.Add (notification);
			if (WindowManager.instance.windowStack.Count <= 0) {
				ProcessNotifications ();
			}
		}
	}

	/// <summary>
	/// Shows the next queued message, unless one is on screen; the rest follow it while no window is open.
	/// </summary>
	public void ProcessNotifications(){
		if (showing != null || queue.Count <= 0) {
			return;
		}

		Notification notification = queue [0];
		queue.RemoveAt (0);
		showing = StartCoroutine (Show (notification));
	}

	private IEnumerator Show(Notification notification){
		messageText.text = notification.message;
		messageText.color = notification.type == NotificationType.Warning ? warningColor : normalColor;
		panel.SetActive (true);

		yield return new WaitForSeconds (showSeconds);

		panel.SetActive (false);
		showing = null;

		if (WindowManager.instance.windowStack.Count <= 0) {
			ProcessNotifications ();
		}
	}

	public void ShowAbilityMessage(string message){
		abilityText.text = message;
		abilityText.gameObject.SetActive (true);

		CancelInvoke ("HideAbilityMessage");
		Invoke ("HideAbilityMessage", showSeconds);
	}

	private void HideAbilityMessage(){
		abilityText.gameObject.SetActive (false);
	}
}
