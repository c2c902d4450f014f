/*
 * Displays and counts loops. intro hides the counters, fades the logo in from 1.5 s to 2.1 s with
 * a single laser sound and out from 4 s to 5 s, then waits 1 s more and calls restart. restart
 * copies the current and best loops from GameManager into the labels. Each entry into the trigger
 * adds a loop locally, reports it to GameManager and rewrites the labels.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class looperGate : MonoBehaviour
{
    public Text loops;
    public Text loopText;
    public RectTransform logo;
    private int _loops;
    private int _bestLoops;
    // Use this for initialization
    void Start()
    {
        
    }

    public void intro()
    {
        loops.gameObject.SetActive(false);
        loopText.gameObject.SetActive(false);
        logo.gameObject.SetActive(true);
        var played = false;
        LeanTween.alpha(logo, 1, 0.6f).setDelay(1.5f).setOnCompleteOnStart(true).setOnComplete(
            ()=>{
                if(!played)
                {
                    played = true;
                    AudioController.Play("lazer");
                }
            }
        );
        LeanTween.alpha(logo, 0f, 1f).setDelay(4f).setOnComplete(
            () =>
            {
                StartCoroutine(IntroComplete());
            }
        );
    }

    IEnumerator IntroComplete()
    {
        yield return new WaitForSeconds(1);
        restart();
    }

    public void restart()
    {
        loops.gameObject.SetActive(true);
        loopText.gameObject.SetActive(true);
        logo.gameObject.SetActive(false);
        _loops = GameManager.Instance.loops;
        _bestLoops = GameManager.Instance.bestLoops;
        loopText.text = "Loops";
        loops.color = GameManager.Instance.glowCol;
        loopText.color = GameManager.Instance.glowCol;
        loops.text = _loops.ToString();
    }

    void OnTriggerEnter(Collider other)
    {
        _loops++;
        GameManager.Instance.Looped();
        loops.color = GameManager.Instance.glowCol;
        loopText.color = GameManager.Instance.glowCol;
        loops.text = _loops.ToString();
        // Example: 1 loop gives Loop, and 5 loops with a best of 5 give Loops - Your Best.
        loopText.text = string.Format("Loop{0}{1}", _loops == 1 ? string.Empty : "s",_loops == _bestLoops ? " - Your Best": string.Empty);

        // Plays once, when the run passes the stored best, and only for bests above 2: a best of 3
        // plays at loop 4, and a best of 2 never plays.
        if (_loops == _bestLoops + 1 && _bestLoops > 2)
            AudioController.Play("highscore");
    }
}
