/*
 * Starts a repeating slide down to local y -0.6, with a buzz.
 */
using UnityEngine;

public class floorBright : MonoBehaviour
{

    public void StartFloor()
    {
        LeanTween.moveLocalY(this.gameObject, -0.6f, 1f).setLoopClamp();
        AudioController.Play("buzz", transform);
    }
}
