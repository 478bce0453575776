/*
 * Drives the first-run intro and the coach's feedback dialogs, both shown through WindowManager.
 * Show resumes the intro at the step saved under "IntroStep". Each Continue advances one step,
 * opens that step's window and saves the new index, so a restart resumes there. On the last step
 * Continue connects to or disconnects from Google Play according to its flag, then closes the
 * intro, hides the banner, clears the window stack, disables controls and starts the tutorial
 * three seconds later. Coach dialogs are picked either by feedback grade or by window id.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class IntroManager : MonoBehaviour {
    
    private static IntroManager _instance;
    
    public static IntroManager instance
    {
        get 
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(IntroManager)) as IntroManager;
                if (_instance == null) {
                    var singleton = new GameObject("_IntroManager");                
                    DontDestroyOnLoad(singleton);
                    _instance = singleton.AddComponent<IntroManager>();
                }
            }
    
            return _instance;
        }
    }
    
    /// <summary>
    /// The declared order of these grades is unrelated to the coachFeedback indices; the switch in
    /// ShowCoachDialog does the mapping.
    /// </summary>
    public enum FeedbackType
    {
	    Outstanding,
	    Excellent,
	    Magnificent,
	    Good,
	    Decent,
	    Poor
    }
    
    /// <summary>
    /// Ordered intro pages; the saved "IntroStep" value is an index into this array.
    /// </summary>
    public GameObject[] introSteps;
    /// <summary>
    /// For the grade overload, indices 0 to 5 must hold Poor, Decent, Good, Excellent, Magnificent
    /// and Outstanding, in that order.
    /// </summary>
    public List<GameObject> coachFeedback;
    
    private int currentStep;
    
    // Use this for initialization
    void Start () {
        
    }
    
    public void ShowCoachDialog(FeedbackType type)
    {
        Window dialog = null;

        // For example, FeedbackType.Good opens the Window on coachFeedback[2].
        switch(type)
        {
            case FeedbackType.Poor:
                dialog = coachFeedback[0].GetComponent<Window>();
                break;
            case FeedbackType.Decent:
                dialog = coachFeedback[1].GetComponent<Window>();
                break;
            case FeedbackType.Good:
                dialog = coachFeedback[2].GetComponent<Window>();
                break;
            case FeedbackType.Excellent:
                dialog = coachFeedback[3].GetComponent<Window>();
                break;
            case FeedbackType.Magnificent:
                dialog = coachFeedback[4].GetComponent<Window>();
                break;
            case FeedbackType.Outstanding:
                dialog = coachFeedback[5].GetComponent<Window>();
                break;                
        }
        
        WindowManager.instance.OpenWindowTimed(dialog);
    }
    
    public void ShowCoachDialog(string dialogName)
    {
        // Takes the first entry whose Window id equals the trimmed name; an unknown name opens
        // nothing and logs nothing.
        GameObject dialog = coachFeedback.FirstOrDefault(x => x.GetComponent<Window>().id == dialogName.Trim());
        
        if(dialog != null)
        {
            Window dialogWindow = dialog.GetComponent<Window>();
            
            if(dialogWindow != null)
            {
                WindowManager.instance.OpenWindowTimed(dialogWindow);
            } else
            {
                Debug.LogError("Could not find dialog window component for dialog with id: " + dialogName);
            }
        }
    }
    
    public void Show()
    {
        // Defaults to step 0 when nothing has been saved yet.
        currentStep = SecPlayerPrefs.SecurePlayerPrefs.GetInt("IntroStep", 0);
        Window introWindow = introSteps[currentStep].GetComponent<Window>();
        WindowManager.instance.OpenWindow(introWindow.id);
    }
    
    public void Continue(bool signin = false)
    {
        // With four steps, calls made at steps 0 to 2 advance the intro, and the call made at step
        // 3 finishes it.
        if(currentStep < introSteps.Length - 1)
        {   
            currentStep++;
            Window introWindow = introSteps[currentStep].GetComponent<Window>();
            WindowManager.instance.OpenWindow(introWindow.id);
            SecPlayerPrefs.SecurePlayerPrefs.SetInt("IntroStep", currentStep);
            SecPlayerPrefs.SecurePlayerPrefs.Save();
        }else
        {
            Debug.Log("FASDDSALFKSDALFKDSALFKDSALFDSLFKDSLFKASDLFKDLSKFLSDFK");
            if(signin)
            {
                GameHandler.instance.ConnectToGooglePlay();
                
            } else
            {
                GameHandler.instance.DisconnectFromGooglePlay();
            }
            Window introWindow = introSteps[currentStep].GetComponent<Window>();
            WindowManager.instance.CloseWindow(introWindow.id, false);
            AdsManager.instance.HideBanner(true);
            WindowManager.instance.ClearStack();
            GameHandler.instance.DisableControls(true);
            // Invoke finds StartTutorial by name after three seconds, so renaming that method
            // would silently stop the tutorial from starting.
            Invoke("StartTutorial", 3f);
            Debug.Log("Loppu");
        }
        
        
    }
    
    void StartTutorial()
    {
        GameHandler.instance.StartTutorial(true);
    }
}
