/*
 * Shows one-time tutorial hints keyed to a step counter saved under the Tutorial key. Each
 * tutorial() call checks the current step against the loops field: step 0 shows at loop 1, step 1
 * at loop 2, and later steps show nothing. A shown hint slows time to 0.6 and advances the step.
 * tutGo hides the hint, restores the captured time scale and saves the step, while tutClear does
 * the same without saving.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour
{
    private float tempTime;
    public Text tutorialMessaage;
    public Image Background;
    private int tutorialInt;

    public int loops;

    // Use this for initialization
    void Start()
    {
        Background.gameObject.SetActive(false);
        tutorialMessaage.gameObject.SetActive(false);
        tutorialInt = PlayerPrefs.GetInt("Tutorial", 0);
    }

    public void tutorial()
    {
        tempTime = Time.timeScale;
        switch (tutorialInt)
        {
            case 0:
                if (loops == 1)
                {
                    tutorialMessaage.text = "Tap to jump";
                    Background.gameObject.SetActive(true);
                    tutorialMessaage.gameObject.SetActive(true);
                    Time.timeScale = 0.6f;
                    tutorialInt++;
                }
                break;
            case 1:
                if (loops == 2)
                {
                    tutorialMessaage.text = "Don't touch the electrified blocks!";
                    Background.gameObject.SetActive(true);
                    tutorialMessaage.gameObject.SetActive(true);
                    Time.timeScale = 0.6f;
                    tutorialInt++;
                }
                break;
            default:
                tutorialMessaage.text = string.Empty;
                break;
        }
    }

    public void tutGo()
    {
        Background.gameObject.SetActive(false);
        tutorialMessaage.gameObject.SetActive(false);
        // Only a positive captured scale is restored, so if tutorial() never ran, tempTime's
        // default of 0 leaves the time scale untouched.
        if (tempTime > 0)
            Time.timeScale = tempTime;
        PlayerPrefs.SetInt("Tutorial", tutorialInt);
        PlayerPrefs.Save();

    }

    public void tutClear()
    {
        Background.gameObject.SetActive(false);
        tutorialMessaage.gameObject.SetActive(false);
        if (tempTime > 0)
            Time.timeScale = tempTime;
    }
}
