/*
 * Shows and hides the shop panel through a static entry point. Awake stores the instance and hides
 * the panel, and OpenShop activates it, tints it with GameManager's glow colour and plays the shop
 * clip forward. CloseShop plays the same clip backward from its end. CloseShopIns hides the panel
 * and runs the caller's callback on every second call. ViewAd requests a video ad and adds 10
 * credits when it reports a reward.
 */
using System;
using UnityEngine;
using UnityEngine.Analytics;
using MeldeRio;

public class ShopUIManager : MonoBehaviour {
    public GameObject ShopUI;
    public UnityEngine.UI.Image background;
    public UnityEngine.UI.Image header;
    public UnityEngine.UI.Image message;

    private bool showing = false;

    private Action _shopClosedEvent;

    private static ShopUIManager _instance { get; set; }

    // Instance method
    void Awake()
    {
        _instance = this;
        ShopUI.SetActive(false);
    }

    public static void OpenShop(Action shopClosedEvent = null)
    {
        // Awake must already have run on an instance in the scene. A null callback is allowed and
        // is simply not invoked.
        _instance._shopClosedEvent = shopClosedEvent;
        _instance.ShopUI.SetActive(true);
        _instance.SetColours();
        _instance.animate();
    }

    void SetColours()
    {
        var col = GameManager.Instance.glowCol;
        header.color = col;
        message.color = col;
        // Color is a struct, so the 0.8 alpha reaches only the background and the item backs, not
        // the header and message already set.
        col.a = 0.8f;
        background.color = col;

        var items = GetComponentsInChildren<LoopsIAPItem>();

        foreach (var item in items)
        {
            item.backSprite.color = col;
        }
    }

    public void animate()
    {
        showing = false;
        GetComponent<Animation>()["shop"].speed = 1.0f;
        GetComponent<Animation>()["shop"].time = 0.0f;
        GetComponent<Animation>().Play("shop");
    }

    public void CloseShop()
    {
        GetComponent<Animation>()["shop"].speed = -1.0f;
        GetComponent<Animation>()["shop"].time = GetComponent<Animation>()["shop"].length;
        GetComponent<Animation>().Play("shop");
    }
    public void CloseShopIns()
    {
        // animate clears showing, so the first call after opening only sets it, and the second
        // hides the panel and fires _shopClosedEvent.
        if(showing)
        {
            ShopUI.SetActive(false);
            if (_shopClosedEvent != null)
            {
                _shopClosedEvent();
            }
        }
        else
        {
            showing = true;
        }
    }

    public void ViewAd()
    {
        AudioController.Play("affirm1");
        AdManager.Instance.RequestAndShowVideoAd(adComplete);
    }

    void adComplete(bool rewarded)
    {
        if(rewarded)
        {
            //给玩家奖励
            SIS.DBManager.IncreaseFunds("credits", 10);
            GameManager.Instance.RefreshCredit();
        }
            
    }
}
