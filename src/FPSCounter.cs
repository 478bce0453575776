/*
 * Shows frames per second in the attached Text: Start launches an endless coroutine that counts
 * frames across each wait of frequency seconds and divides by the real time that passed, and Stop
 * ends it.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

[RequireComponent(typeof(Text))]
public class FPSCounter : MonoBehaviour {
	
	public int FramesPerSec { get; protected set; }
	
	private Text fpsText;
	private Coroutine fpsRoutine;
	
	public float frequency = 0.5F;
	
	public void Start()
	{
		fpsText = gameObject.GetComponent<Text>();
		fpsRoutine = StartCoroutine(FPS());
	}

	public void Stop()
	{
		if (fpsRoutine != null)
		{
			StopCoroutine(fpsRoutine);
			fpsRoutine = null;
		}
	}

	private IEnumerator FPS() {
		for(;;){
			// Capture frame-per-second
			int lastFrameCount = Time.frameCount;
			float lastTime = Time.realtimeSinceStartup;
			yield return new WaitForSeconds(frequency);
			// Unscaled time is used for the span, so 30 frames over 0.5 s gives 60.
			float timeSpan = Time.realtimeSinceStartup - lastTime;
			int frameCount = Time.frameCount - lastFrameCount;
			
			// Display it
			FramesPerSec = Mathf.RoundToInt (frameCount / timeSpan);	
			fpsText.text = "FPS: " + FramesPerSec.ToString();
		}
	}
}
