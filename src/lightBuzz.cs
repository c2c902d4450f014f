using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// Has no behaviour.
/// </summary>
public class lightBuzz : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
