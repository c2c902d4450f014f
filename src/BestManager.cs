/*
 * Shows the best loop count in a label, as Best: 12.
 */
using UnityEngine;
using UnityEngine.UI;

public class BestManager : MonoBehaviour
{
	public Text bestText;

	public void SetBest(int bestLoops)
	{
		bestText.text = "Best: " + bestLoops;
	}
}
