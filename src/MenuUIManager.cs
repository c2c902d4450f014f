/*
 * Drives the main menu. On start it selects the start button and shows the replay button only when
 * the game manager reports it available. It then refreshes the best score, hides every child not
 * tagged Ignore and reveals them one by one at random, starting the promotion once all are shown.
 * Button handlers play sounds and hand off to the UI manager, shop, leaderboard or achievements.
 * Starting a game or opening options destroys the menu object, so it must be created again to show
 * once more.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.EventSystems;
using System.Collections.Generic;

public class MenuUIManager : MonoBehaviour
{
        public GameObject EveryplayButton;
        public RectTransform Hand;
        public GameObject StartObj;

    	// Use this for initialization
    	void Start ()
    	{
        EventSystem.current.SetSelectedGameObject(StartObj);
        EveryplayButton.SetActive(GameManager.Instance.EveryplayAvailable);
        uiManager.Instance.SetBest();
        intro();
        // Pulses the hand between its current scale and 0.6 over 0.6 seconds each way, with no
        // end.
        LeanTween.scale(Hand, new Vector3(0.6f, 0.6f, 0.6f), 0.6f).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
    }

    public void Everyplay_OnClick()
    {
        // Fire analytics event
        SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("watchReplay", "menu", "main");

        Everyplay.Show();
    }

    public void Start_OnClick()
    {
        AudioController.Play("Vwoom");
        AudioController.Play("colour");
        uiManager.Instance.StartGame();
        Destroy(gameObject);
    }

    public void Shop_OnClick()
    {
        ShopUIManager.OpenShop(null);
        AudioController.Play("affirm1");
    }

    public void Leader_OnClick()
    {
        GameManager.ShowLeader("main");
        AudioController.Play("affirm1");

    }

    public void Achieve_OnClick()
    {
        GameManager.ShowAchieve("main");
        AudioController.Play("affirm1");
    }

    public void Options_OnClick()
	{
        AudioController.Play("affirm1");
        Destroy(gameObject);
        uiManager.Instance.ShowOptions(true);
    }

    private void intro()
    {
        AudioController.Play("load");
        // Only active children are collected, because this overload of GetComponentsInChildren
        // leaves out inactive ones.
        Transform[] myTransforms = gameObject.transform.GetComponentsInChildren<Transform>();
        List<Transform> hideTransforms = new List<Transform>();
            foreach (Transform child in myTransforms) {
            if (child.gameObject.tag != "Ignore") {
                child.gameObject.SetActive (false);
                hideTransforms.Add(child);
            }
        }

        // The coroutine runs on this object, so destroying the menu from a button stops both the
        // reveal and the promotion start.
        StartCoroutine(ShowInterface(hideTransforms));

    }

    IEnumerator ShowInterface(List<Transform> children)
    {
        for (var i = 0; i < children.Count; ++i)
        {
            int random;
            // Redraws until an inactive child comes up. Each pass of the outer loop activates one,
            // so after Count passes all listed children are visible.
            do
            {
                random = UnityEngine.Random.Range(0, children.Count);
            } while (children[random].gameObject.activeSelf);

            children[random].gameObject.SetActive(true);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.08f));
        }

        // Waits half a second after the last child appears before starting the promotion.
        yield return new WaitForSeconds(0.5f);
        SelriniaPromotions.SelriniaPromo.StartSelriniaPromo();
    }

    public void OpenShop_OnClick()
    {
        // Fire analytics event
        SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("openShop", "menu", "main");

        ShopUIManager.OpenShop(null);
    }
}
