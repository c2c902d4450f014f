/*
 * Runs the continue offer after a death. A countdown lets the player pay credits, watch a rewarded
 * ad, or let time run out and end the run. Show must be called first; it fills in the panel and
 * starts ContinueCountDown. That method calls itself again through a one-second LeanTween tween on
 * this GameObject until the count hits zero. At zero it calls GameManager.getHighScore and
 * destroys the panel. ShowAd and BuyRetry_OnClick break the loop with LeanTween.cancel, and
 * AdComplete or ShopClosed start it again.
 */
using UnityEngine;
using UnityEngine.UI;

public class ContinueUIManager : MonoBehaviour
{
    public GameObject    ContinueHolder;

    public Text          CountdownText;
    public Image         CountdownImage;
    public Image         ContinueWindow;

    public GameObject    AdButton;
    public Text          ContinueCostText;

    public GameObject    PostAdHolder;
    public Image         PostAdWindow;

    public Text          CreditsRemaining;
    public GameObject    CreditsRemainingObj;

    private int          _continueCost;
    private int          _countdown;

    /// <summary>
    /// withAds decides which offer is visible: the ad button when true, the remaining-credits line
    /// when false.
    /// </summary>
    public void Show (int continueCost, bool withAds)
    {
        ContinueHolder.SetActive(true);
        PostAdHolder.SetActive (false);

        _continueCost = continueCost;
        AdButton.SetActive (withAds);
        ContinueCostText.text = continueCost + " Credits";
        ContinueWindow.color = GameManager.Instance.glowCol;
        CreditsRemaining.text = SIS.DBManager.GetFunds("credits") + " Credits Remaining";
        CreditsRemainingObj.SetActive (!withAds);

        AudioController.PlayMusic("FutureWorld_Loading_Loop");
        
        //start countdown. time to respond
        _countdown = 3;
        // _countdown starts at 3 and goes down after each number is shown, so the player sees 3,
        // 2, 1. The call that finds 0 closes the panel.
        ContinueCountDown();
    }


    private void ContinueCountDown()
    {
        
        if (_countdown < 1)
        {
            GameManager.Instance.getHighScore();
            //call end of game
            Destroy(gameObject);
        }
        else
        {
            AudioController.Play("beep_1");
            //play count down alert sound
            CountdownText.text = _countdown.ToString();

            // The tween empties the ring over one second, and its completion calls this method
            // again. Because the tween is keyed to gameObject, LeanTween.cancel(gameObject) stops
            // the loop.
            LeanTween.value(gameObject, 1, 0, 1).setOnUpdate((float val) =>
            {
                CountdownImage.fillAmount = val;
            }).setOnComplete(ContinueCountDown);

            //countdown
            _countdown--;

        }
    }

    public void ShowAd()
    {
        //stop continue countdown panel from auto deleting
        LeanTween.cancel(gameObject);
        
        AudioController.Play("affirm1");

        SingletonMonoBehaviour<AdManager>.Instance.RequestAndShowVideoAd(AdComplete);
    }

    /// <summary>
    /// A rewarded ad turns off further ad offers and switches to the post-ad panel, where the
    /// countdown stays stopped. An unrewarded ad resumes the countdown from the value ShowAd left,
    /// without resetting it.
    /// </summary>
    private void AdComplete(bool _rewarded)
    {
        if (_rewarded)
        {
            GameManager.Instance.ShowAds = false;

            PostAdWindow.color = GameManager.Instance.glowCol;
            PostAdHolder.SetActive(true);
            ContinueHolder.SetActive(false);
        }
        else
        {
            ContinueCountDown();
        }
    }

    public void Continue_OnClick()
    {
        AudioController.Play("continue");
        uiManager.Instance.Continue();
        Destroy(gameObject);
    }

    public void BuyRetry_OnClick()
    {
        // The attempt is logged before the spend is checked, so it is recorded whether or not the
        // player can pay.
        SingletonMonoBehaviour<CalriZo.GameAnalytics> .Instance.LogEvent("Continue", "continueCost", _continueCost.ToString());
        AudioController.Play("affirm1");

        //if enough currency, continue
        if (SIS.SelriniaDBManager.SpendCurrency("credits", _continueCost))
        {
            uiManager.Instance.Continue();
            Destroy(gameObject);
        }
        else
        {
            //else open shop
            SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent ("openShop", "menu", "continue");
            ShopUIManager.OpenShop(ShopClosed);

            //start continue countdown again
            _countdown = 3;

            // The count is reset to 3 and the tween is cancelled while the shop is open.
            // ShopClosed shows the panel again and restarts the count from 3.
            ContinueHolder.SetActive(false);

            LeanTween.cancel(gameObject);
        }
    }

    private void ShopClosed()
    {
        ContinueHolder.SetActive(true);
        ContinueCountDown();
    }
}
