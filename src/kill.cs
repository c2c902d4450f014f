using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Any collider entering the trigger kills the player; the collider is not checked.
/// </summary>
public class kill : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OnTriggerEnter(Collider other)
    {
        GameManager.Instance.KillPlayer();
    }
}
