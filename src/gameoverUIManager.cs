#define ENABLE_MOREMOUNTAINS

using System;
using System.Collections;
using System.Collections.Generic;
using SIS;
using UnityEngine.UI;
using UnityEngine;


public class GameOverUIManager : MonoBehaviour {

    public NativeShare ShareControl;
    public GameObject CongratsMessage;
    public GameObject CongratsDarken;

    public Text[] Loops;
    public Text[] Best;
    public GameObject[] Bestobj;
    public Image[] background;
    public RectTransform[] ReplayHolder;
    public GameObject[] ReplayButton;
    public RectTransform[] PortraitOverlay;
    public GameObject Vertical;
    public GameObject Horizontal;
    public GameObject ActiveUI;


    public RectTransform audioWindowObj;
    public GameObject darken;
	public Image[] AudioOn;
	public Image[] AudioOff;
    public Text fxText;
    public Text musicText;

    //stats
    public Text[] statResults;
    public GameObject[] stats;

    private int _creditAmount;

    private int _bestLoops;
    private int _currentLoops;
    private bool _portrait;
    private bool _firstTime;

    #if ENABLE_MOREMOUNTAINS

    [SerializeField] private bool _50Beat = false;
	#endif

    private void SetArrayState(RectTransform[] transform, bool active)
    {
        foreach (var item in transform)
        {
            item.gameObject.SetActive(active);
        }
    }

    private void SetArrayState(GameObject[] obj, bool active)
    {
        foreach (var item in obj)
        {
            item.SetActive(active);
        }
    }

    private void SetArrayState(Image[] images, bool active)
    {
        foreach (var image in images)
        {
            image.gameObject.SetActive(active);
        }
    } 

    private void SetSpriteForImages(Image[] images, Sprite sprite)
    {
        foreach (var image in images)
        {
            image.sprite = sprite;
        }
    }

    private void Awake()
    {
        _firstTime = true;
    }

    public void Options_OnClick()
    {
        Destroy(this.gameObject);
        uiManager.Instance.ShowOptions(false);
    }

	// Use this for initialization
	void Start ()
	{
        updateStats();

        if (PlayerPrefs.GetInt("RecordReplay", 1) == 1)
        {
            Everyplay.StopRecording();
            SetArrayState(PortraitOverlay, false);

            if (Everyplay.IsSupported() && GameManager.Instance.EveryplayAvailable)
            {
                SetArrayState(PortraitOverlay, true);
            }
            else
            {
                SetArrayState(ReplayHolder, false);
            }
        }
        else
        {
            SetArrayState(ReplayHolder, false);
        }

        AudioController.Play("load");

        if (DBManager.GetFunds("credits") > 4 && PlayerPrefs.GetInt("Tutorial") < 3)
        {
            PlayerPrefs.SetInt("Tutorial", 3);
            PlayerPrefs.Save();
        }

        //Audioon button refer
        bool music = PlayerPrefs.GetInt("music", 1) == 1;
        bool sfx = PlayerPrefs.GetInt("sfx", 1) == 1;
        AudioController.SetCategoryVolume("music", music ? 1f : 0.01f);
        AudioController.SetCategoryVolume("sfx", sfx ? 1f : 0.01f);
        AudioController.SetCategoryVolume("3D", sfx ? 1f : 0.01f);
        audioButtonControl();



        darken.SetActive(false);
        audioWindowObj.gameObject.SetActive(false);
        UpdateUI();
    }

    private void UpdatePortraitUI()
    {
        _portrait = true;
        _firstTime = false;

        ActiveUI = Vertical;
        Vertical.SetActive(true);
        Horizontal.SetActive(false);

        LeanTween.cancel(ReplayHolder[1].gameObject);

        ReplayHolder[0].transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.scale(ReplayHolder[0], new Vector3(0.9f, 0.9f, 0.9f), 0.5f).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
    }

    private void UpdateLandscapeUI()
    {
        _portrait = false;
        _firstTime = false;

        ActiveUI = Horizontal;
        Vertical.SetActive(false);
        Horizontal.SetActive(true);

        LeanTween.cancel(ReplayHolder[0].gameObject);

        ReplayHolder[1].transform.localScale = new Vector3(1f, 1f, 1f);
        LeanTween.scale(ReplayHolder[1], new Vector3(0.9f, 0.9f, 0.9f), 0.5f).setLoopPingPong().setEase(LeanTweenType.easeInOutQuad);
    }

    void Update()
    {
        UpdateUI();
    }

    void UpdateUI()
    {
        if (Screen.orientation == ScreenOrientation.Portrait ||
            Screen.orientation == ScreenOrientation.PortraitUpsideDown)
        {
            if (_firstTime)
            {
                UpdatePortraitUI();
            }
            else
            {
                if (_portrait == true)
                {
                    return;
                }
                else
                {
                    UpdatePortraitUI();
                }
            }

        }
        else if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
                 Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            if (_firstTime)
            {
                UpdateLandscapeUI();
            }
            else
            {
                if (_portrait == false)
                {
                    return;
                }
                else
                {
                    UpdateLandscapeUI();
                }
            }
        }
    }

    public void WatchReplay()
    {
        // Fire analytics event
        SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("watchReplay", "menu", "gameOver");

        // Add metadata items
        Dictionary<string, object> metadata = new Dictionary<string, object>();
        int continues = GameManager.Instance.continues - 1;
        int bestRun = GameManager.Instance.bestrun;
        int jumps = GameManager.Instance.jumps;
        float speed = 10f * ((_currentLoops * 0.14f) + 1);

        metadata.Add("Loops", _currentLoops);
        metadata.Add("Continues", continues);
        metadata.Add("Jumps", jumps);
        metadata.Add("LoopStreak", bestRun);
        metadata.Add("Speed", speed);

        // Attach metadata items
        Everyplay.SetMetadata(metadata);

        // Show sharing modal
        Everyplay.ShowSharingModal();
    }

	public void GameOver(bool withAnimation = true)
	{
        _bestLoops = GameManager.Instance.bestLoops;
        _currentLoops = GameManager.Instance.loops;

        Color col = GameManager.Instance.glowCol;

        if (_currentLoops >= 50)
        {
            AudioController.Play("wobble_alert");
            CongratsMessage.GetComponent<Image>().color = col;
            gameObject.GetComponent<Animation>()["congrats"].speed = 1;
            gameObject.GetComponent<Animation>()["congrats"].time = 0;
            gameObject.GetComponent<Animation>().Play("congrats");

#if ENABLE_MOREMOUNTAINS     
            _50Beat = true;
#endif


        }

		col.a = 0.8f;
		background[0].color = col;
		background[1].color = col;

        this.Loops[0].text = _currentLoops.ToString();
        this.Loops[1].text = _currentLoops.ToString();

        if (_currentLoops > _bestLoops)
        {
            LeanTween.textAlpha(Bestobj[0].GetComponent<RectTransform>(), 0f, 0.5f).setLoopPingPong().setLoopCount(6);
            LeanTween.textAlpha(Bestobj[1].GetComponent<RectTransform>(), 0f, 0.5f).setLoopPingPong().setLoopCount(6);
            Best[0].text = "Highscore!";
            Best[1].text = "Highscore!";
            AudioController.Play("highscore");
        }
        else
        {
            Best[0].text = "Best: " + _bestLoops.ToString();
            Best[1].text = "Best: " + _bestLoops.ToString();

        }

        UpdateUI();

        if (withAnimation)
            intro();
	}

	public void Rerun()
	{
        RerunForce();
	}

	public void RerunForce()
	{
		uiManager.Instance.StartGame();
		Destroy(gameObject);
		AudioController.Play("Vwoom");
		AudioController.Play("colour");
	}

	public void ContinueNow()
	{
		uiManager.Instance.Continue();
        Destroy(gameObject);
	}

	public void HomeGo()
	{
        AudioController.Play("affirm1");
        Home();
	}

    public void Home()
    {
        AudioController.Play("affirm1");
        uiManager.Instance.LaunchMainMenu(true);
        Destroy(gameObject);
    }

	public void Leader_OnClick()
	{
        AudioController.Play("affirm1");

        GameManager.ShowLeader("GameOver");
	}

    public void Share_OnClick()
    {
        // Fire analytics event
        SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("shareButton", "menu", "gameOver");

        string text;
        if (_50Beat == true)
        {
           text = $"I just smashed {_currentLoops} loops! #50LoopsGame #beatthegame #halloffame https://loops.example/app";
        }
        else
        {
            text = $"I managed {_currentLoops} loop{(_currentLoops != 1 ? "s" : String.Empty)}! #50LoopsGame https://loops.example/app";
        }
        ShareControl.ShareScreenshotWithText(text);
    }

    private void intro()
    {
        Transform[] children = ActiveUI.transform.GetComponentsInChildren<Transform>();
        List<Transform> hideChildren = new List<Transform>();
        foreach (Transform child in children)
        {
            if (child.gameObject.tag != "Ignore")
            {
                child.gameObject.SetActive(false);
                hideChildren.Add(child);
            }
        }

        StartCoroutine(ShowInterface(hideChildren));

    }

    IEnumerator ShowInterface(List<Transform> children)
    {
        for (var i = 0; i < children.Count; ++i)
        {
            // Something else may have shown a listed child meanwhile, e.g. a turn of the screen.
            if (children.TrueForAll(child => child.gameObject.activeSelf))
            {
                yield break;
            }
            int random;
            do
            {
                random = UnityEngine.Random.Range(0, children.Count);
            } while (children[random].gameObject.activeSelf);

            children[random].gameObject.SetActive(true);
            yield return new WaitForSeconds(UnityEngine.Random.Range(0.01f, 0.03f));
        }
    }

    public void ToggleAudio(int source)
    {
        bool music = PlayerPrefs.GetInt("music", 1) == 1;
        bool sfx = PlayerPrefs.GetInt("sfx", 1) == 1;

        if (source == 0)
        {
            music = !music;
            AudioController.SetCategoryVolume("music", music ? 1f : 0.01f);
            PlayerPrefs.SetInt("music", music ? 1 : 0);
        }
        if (source == 1)
        {
            sfx = !sfx;
            AudioController.SetCategoryVolume("sfx", sfx ? 1f : 0.01f);
            AudioController.SetCategoryVolume("3D", sfx ? 1f : 0.01f);
            PlayerPrefs.SetInt("sfx", sfx ? 1 : 0);
        }

        audioButtonControl();

        PlayerPrefs.Save();

    }

    void audioButtonControl()
    {
        bool music = PlayerPrefs.GetInt("music", 1) == 1;
        bool sfx = PlayerPrefs.GetInt("sfx", 1) == 1;
        if (music == true)
        {
            musicText.text = "ON";
        }
        else
        {
            musicText.text = "OFF";
        }
        if (sfx == true)
        {
            fxText.text = "ON";
        }
        else
        {
            fxText.text = "OFF";
        }

        if (music || sfx)
        {
            SetArrayState(AudioOn, true);
            SetArrayState(AudioOff, false);
        }
        else
        {
            SetArrayState(AudioOn, false);
            SetArrayState(AudioOff, true);
        }
    }

    public void AudioWindow()
    {
        AudioController.Play("wobble_alert");
        Color col = GameManager.Instance.glowCol;
        audioWindowObj.GetComponent<Image>().color = col;
        gameObject.GetComponent<Animation>()["audiocontrol"].speed = 1;
        gameObject.GetComponent<Animation>()["audiocontrol"].time = 0;
        gameObject.GetComponent<Animation>().Play("audiocontrol");
    }

    public void CloseAudio()
    {
        AudioController.Play("wobble_alert");
        gameObject.GetComponent<Animation>()["audiocontrol"].speed = -1;
        gameObject.GetComponent<Animation>()["audiocontrol"].time = gameObject.GetComponent<Animation>()["audiocontrol"].length;
        gameObject.GetComponent<Animation>().Play("audiocontrol");
    }

    public void CloseCongrats()
    {
        AudioController.Play("wobble_alert");
        gameObject.GetComponent<Animation>()["congrats"].speed = -1;
        gameObject.GetComponent<Animation>()["congrats"].time = gameObject.GetComponent<Animation>()["congrats"].length;
        gameObject.GetComponent<Animation>().Play("congrats");
    }

    public void HideAudio()
    {
        audioWindowObj.gameObject.SetActive(!audioWindowObj.gameObject.activeSelf);
        darken.SetActive(!darken.activeSelf);
    }

    public void TottleCongrats()
    {
        CongratsMessage.gameObject.SetActive(!CongratsMessage.gameObject.activeSelf);
        CongratsDarken.SetActive(!CongratsDarken.activeSelf);
    }

    void updateStats()
    {
        stats[0].SetActive(true);
        stats[1].SetActive(true);

        int continues = GameManager.Instance.continues - 1;
        int bestRun = GameManager.Instance.bestrun;
        int jumps = GameManager.Instance.jumps;
        float speed = 10f * ((_currentLoops * 0.14f) + 1);

        statResults[0].text =
            continues.ToString() + "\n" +
            bestRun.ToString() + "\n" +
            jumps.ToString() + "\n" +
            speed.ToString() + " mph";

        statResults[1].text =
            continues.ToString() + "\n" +
                bestRun.ToString() + "\n" +
                jumps.ToString() + "\n" +
            speed.ToString() + " mph";
    }


    public void OpenShop_OnClick()
    {
        // Fire analytics event
        SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("openShop", "menu", "gameOver");

        ShopUIManager.OpenShop(null);
    }
}
