using UnityEngine;

public class flash : MonoBehaviour
{
    public RectTransform Flash;
    public float speed = 0.5f;
    // Use this for initialization
    void Start()
    {

        // Ping-pongs the alpha down to 0 and back up forever.
        LeanTween.color(Flash,new Color(1,1,1,0),speed).setLoopPingPong();
    }

    // Update is called once per frame
    void Update()
    {

    }
}
