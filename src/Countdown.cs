using UnityEngine;
using UnityEngine.UI;

public class Countdown : MonoBehaviour {
	public float totalSeconds;

	private Text counterText;
	private float nextTime;

	string displayTime = string.Empty;

	// Use this for initialization
	void Start () {
		counterText = GetComponent<Text> ();
		nextTime = Time.time;
	}

	public void SetSeconds(float seconds) {
		totalSeconds = seconds;
		Debug.Log ("Setting total seconds: " + seconds.ToString ());
	}

	void Update () {
		if(Time.time >= nextTime)
        {
            // One second comes off per tick. nextTime starts at the start's time and moves forward by
            // exactly 1 each tick, so ticks stay on whole seconds from the start.
            totalSeconds--;

            if (totalSeconds < 0)
            {
                // Needs a parent. Destroying it also destroys this object, so counterText then
                // compares equal to null and the text is not set.
                totalSeconds = 0;

                // Destroy the parent panel
                DestroyImmediate(transform.parent.gameObject);
            }

            // Example: 7384 s gives 2 h, 3 m, 4 s, shown as "2 h".
            int hours = Mathf.FloorToInt(totalSeconds / 3600f);
            int minutes = Mathf.FloorToInt((totalSeconds - (hours * 3600)) / 60f);
            int seconds = Mathf.FloorToInt(totalSeconds - (hours * 3600) - (minutes * 60));

            if (hours >= 1)
            {
                displayTime = hours.ToString("0") + " h";
            }
            else if (hours < 1 && minutes > 2)
            {
                displayTime = minutes.ToString("0") + " m";
            }
            else if (minutes <= 2 && minutes > 0)
            {
                displayTime = minutes.ToString("0") + " m " + seconds.ToString("0") + " s";
            }
            else
            {
                displayTime = seconds.ToString("0") + " s";
            }
            nextTime += 1.0f;

			// Counter UI
			if(counterText != null)
			{
				counterText.text = displayTime;
			}
        }
	}
}
