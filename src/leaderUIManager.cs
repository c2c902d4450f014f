/*
 * Colors a leaderboard panel from the game's glow color, plays its animation in reverse to close,
 * and destroys itself on the second call to Home.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderUIManager : MonoBehaviour {

    public uiManager UIManager;
    public Image background;
	public Image header;
    bool showing = false;

	// Use this for initialization
	void Start ()
    {
		Color tempCol = GameManager.Instance.glowCol;
		header.color = tempCol;

		// Set background color
		tempCol.a = 0.6f;

		background.color = tempCol;

    }

	public void close(){
		gameObject.GetComponent<Animation>()["leaderboard"].speed = -1;
		gameObject.GetComponent<Animation>()["leaderboard"].time = gameObject.GetComponent<Animation>()["leaderboard"].length;
		gameObject.GetComponent<Animation>().Play("leaderboard");
	}

    /// <summary>
    /// The first call only sets the flag; the object is destroyed on the next call.
    /// </summary>
    public void Home()
    {
        if (showing)
        {
            Destroy(gameObject);
        }
        else
        {
            showing = true;
        }
    }
}
