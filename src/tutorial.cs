/*
 * Any collider entering this trigger makes TutorialManager check for a hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class tutorial : MonoBehaviour
{
    GameManager manager;
    public BoxCollider colliderBox;

    void OnTriggerEnter(Collider other)
    {
        GameManager.Instance.TutorialManager.tutorial();

    }
}
