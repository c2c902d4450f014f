/*
 * Controls a run from start to finish. It resets state for the intro, a new game or a continue,
 * and counts loops, giving one credit for each. It ends the run when the player dies. Other
 * scripts reach it through the static Instance set in Awake. Each loop raises Time.timeScale by
 * 0.01 and drops a block through Dropper. Every fifth loop advances the glow colour shared by
 * several materials and the player. After a death, ShowContinue passes control to the UI.
 * Continue, or a return from app pause, runs a three-step countdown that ends in ContinueGo, which
 * resumes play at the saved speed.
 */
using UnityEngine;
using UnityEngine.UI;
using MeldeRio;

public class GameManager : MonoBehaviour
{
    public static GameManager Instance { get; set; }
    
	public floorBright floorLight;
    
	public ThumbnailManager ThumbnailManager;
	public PlayerLooper player;
	public GameObject WorldFloor;
	public uiManager UIManager;

    /// <summary>
    /// Set only from Everyplay's ReadyForRecording callback; ContinueGo checks it before recording.
    /// </summary>
    public bool EveryplayAvailable { get; private set; }

    private bool gameover;
    public int loops;
	public int bestLoops;

    public Color glowCol;

    #region materials
    public Material light_1;
    public Material electric;
    public GameObject Glow;
    public Color[] GlowColors;
    public GameObject particles;
    public GameObject particles50;
    
    public Light Directional;
    #endregion

    #region looporgate
    public GameObject looperGateObj;
    #endregion

    /// <summary>
    /// Index into GlowColors for the current colour. It is reset to 0 on each start and advanced
    /// every five loops, wrapping back to 0 at the array length.
    /// </summary>
    private int _index = 0;
	private looperGate looperGate;

	#region blocks
	public Dropper dropper;
    #endregion

    #region credits
    public Text creditText;
    public RectTransform creditUp;
    public RectTransform creditImage;
    #endregion

    /// <summary>
    /// Starts at 1 on each start and rises with each Continue. ShowContinue prices the next
    /// continue from it, and Looped grants clean achievements only while it is 1.
    /// </summary>
    public int continues = 1;

    #region continue
    public GameObject continueObj;
    public Image continueRing;
    public Text continueCount;
    #endregion

    public int tutorialInt = 0;
	public TutorialManager TutorialManager;

	#region BEST
	public BestManager Best;
	public int bestrun = 0;
	/// <summary>
	/// Loops since the last start or continue. KillPlayer copies it into bestrun when it is larger.
	/// </summary>
	private int _currentrun = 0;
	#endregion

	public int jumps;

	#region timeMod
	/// <summary>
	/// Speed saved at each loop, so play resumes at that speed after a death or a pause.
	/// </summary>
	private float _tempTime = 1f;
	#endregion

	#region bool
	private bool _gamePlaying;
	#endregion
    
	/// <summary>
	/// Steps left in the in-game continue countdown. It is reset to 3 when the countdown finishes
	/// or is restarted.
	/// </summary>
	private int _conCount = 3;

    #region Ads
    public bool ShowAds;
    #endregion

    #region Hand Bool
    public bool ArmsOn = true;
    #endregion

    private void Awake()
    {
        Instance = this;
        Application.targetFrameRate = 60;
    }

    void OnReadyForRecording(bool ready)
    {
        Debug.Log("Everyplay Ready: " + ready);
        EveryplayAvailable = ready;
    }

    void Start()
    {
        Everyplay.Initialize();

        Everyplay.SetTargetFPS(24);
        Everyplay.ReadyForRecording += OnReadyForRecording;


        ArmsOn = PlayerPrefs.GetInt("ShowHands", 1) == 1;
        bool music = PlayerPrefs.GetInt("music", 1) == 1;
        bool sfx = PlayerPrefs.GetInt("sfx", 1) == 1;


        // A disabled category is set to 0.01 rather than 0. The 3D category is set from the sfx
        // preference only after the intro finishes.
        AudioController.SetCategoryVolume("music", music ? 0.7f : 0.01f);
        AudioController.SetCategoryVolume("sfx", sfx ? 1f : 0.01f);
        AudioController.SetCategoryVolume("3D", 0.01f);

        continueObj.SetActive(false);

		looperGate = looperGateObj.GetComponent<looperGate>();

        bestLoops = PlayerPrefs.GetInt("Highscore");
        SetBest();

        ScoreManager.StartScoreManager();

        Intro();
    }

    public void SetBest()
    {
        Best.gameObject.SetActive(bestLoops > 0);
        Best.SetBest(bestLoops);
    }

	public void Intro()
	{
		player.Ready = true;
		loops = 0;
		_index = 0;
        _tempTime = 1;
        continues = 1;
		player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);
		player.IsDead = false;
		player.PlayerIntro ();

        // The floor starts away from its play position and slides in after a four-second delay.
        // The menu, credit display and floor lighting appear only when that tween completes.
        WorldFloor.transform.localPosition = new Vector3(-1.18f, 2.31f, -15);


        LeanTween.moveLocalZ(WorldFloor, 6.21f, 1)
            .setEase(LeanTweenType.easeInOutQuad)
            .setDelay(4)
            .setOnComplete(() =>
            {
                UIManager.LaunchMainMenu (false);

                //check if sfx has been disabled
                bool sfx = PlayerPrefs.GetInt("sfx", 1) == 1;
                AudioController.SetCategoryVolume("3D", sfx ? 1f : 0.01f);

                creditText.text = SIS.DBManager.GetFunds("credits").ToString();
                creditText.gameObject.SetActive(true);
                creditImage.gameObject.SetActive(true);

                floorLight.StartFloor();
            });
			
        gameover = false;
        _gamePlaying = false;

        // One colour is pushed to the glow's shared material, the light and electric materials,
        // the directional light, the player's hit colour and glowCol. The same block repeats in
        // each reset path and in Looped.
        Glow.GetComponent<Renderer>().sharedMaterial.SetColor("_color", GlowColors[_index]);
        light_1.SetColor("_color", GlowColors[_index]);
        electric.SetColor("_color", GlowColors[_index]);
        Directional.color = GlowColors[_index];
        player.hitPatCol = GlowColors[_index];
        glowCol = GlowColors[_index];

        looperGate.intro();

        //credits
        creditText.gameObject.SetActive(false);
        creditImage.gameObject.SetActive(false);

        bestrun = 0;
        _currentrun = 0;
        jumps = 0;

        AudioController.PlayMusic("FutureWorld_Loading_Loop");
	}

	public void Initiate()
	{
        player.Ready = true;
		loops = 0;
		_index = 0;
        _tempTime = 1;
        continues = 1;
		player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);

		dropper.InitiateBlocks ();

        player.IsDead = false;

        player.PlayerInit ();

        gameover = false;
        _gamePlaying = false;

        Glow.GetComponent<Renderer>().sharedMaterial.SetColor("_color", GlowColors[_index]);
        light_1.SetColor("_color", GlowColors[_index]);
        electric.SetColor("_color", GlowColors[_index]);
        Directional.color = GlowColors[_index];
        player.hitPatCol = GlowColors[_index];
        glowCol = GlowColors[_index];

		looperGate.restart ();

        bestrun = 0;
        _currentrun = 0;
        jumps = 0;

        particles.SetActive(true);
        particles50.SetActive(false);


        creditText.text = SIS.DBManager.GetFunds("credits").ToString();
    }

    public void RefreshCredit()
    {
        creditText.text = SIS.DBManager.GetFunds("credits").ToString();
        RefreshCreditAnim();
    }

    public void useCredit()
    {
        creditImage.GetComponent<Image>().color = new Color(1,1,1,1);
        LeanTween.color(creditImage, new Color(0, 0, 0), 1).setEase(LeanTweenType.easeShake);
    }

    void RefreshCreditAnim()
    {
        creditUp.localScale = new Vector3(1, 1, 1);
        creditUp.GetComponent<Image>().color = new Color(1, 1, 1, 1);
        LeanTween.scale(creditUp, new Vector3(3, 3, 3), 1).setEase(LeanTweenType.easeOutQuad);
        LeanTween.alpha(creditUp, 0, 0.5f).setEase(LeanTweenType.easeOutQuad).setDelay(0.5f);

        AudioController.Play("1up");
    }
    
    /// <summary>
	/// starts block dropping. Starts updates
	/// </summary>
	public void StartGame()
	{
        

        // Unlike Intro and Initiate, this marks the run as playing, clears player.Ready and turns
        // ad offers back on.
        _gamePlaying = true;


        if (PlayerPrefs.GetInt("RecordReplay", 1) == 1)
        {
            Everyplay.StartRecording();
        }

        ShowAds = true;
		loops = 0;
        _index = 0;
        _tempTime = 1;
        continues = 1;

		player.transform.position = new Vector3 (player.transform.position.x, player.transform.position.y, 0);

		dropper.InitiateBlocks ();

        
        player.Ready = false;
		player.IsDead = false;
		player.PlayerGo ();

        gameover = false;

        Glow.GetComponent<Renderer>().sharedMaterial.SetColor("_color", GlowColors[_index]);
        light_1.SetColor("_color", GlowColors[_index]);
        electric.SetColor("_color", GlowColors[_index]);
        Directional.color = GlowColors[_index];
        player.hitPatCol = GlowColors[_index];
        glowCol = GlowColors[_index];

		looperGate.restart ();

        bestrun = 0;
        _currentrun = 0;
        jumps = 0;


        creditText.text = SIS.DBManager.GetFunds("credits").ToString();

        if (ArmsOn)
        {
            player.ArmsBack();
        }
        else
        {
            player.ArmsOff();
        }
    }

    public void Continue()
    {
        continues++;

        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);


        player.PlayerGo();


        // The credit label must hold a plain integer here, because the animation counts from the
        // shown number to the stored funds over 0.7 seconds.
        int tempval = int.Parse(creditText.text);
        LeanTween.value(gameObject, (float e) => { OnChange(e); }, tempval, SIS.DBManager.GetFunds("credits"), 0.7f)
            .setOnComplete (()=>
            {
                creditText.text = SIS.DBManager.GetFunds("credits").ToString();
            });
        


        _currentrun = 0;
        useCredit();

        // Play resumes only when the countdown reaches zero and calls ContinueGo.
        ContinueCountDown();
    }

    private void OnChange(float balance)
    {
        creditText.text = ((int)balance).ToString();
    }

	private void ContinueGo()
	{
        _gamePlaying = true;


        // A paused recording is resumed; otherwise a new one starts. Nothing happens if the
        // preference is off or Everyplay never reported ready.
        if (PlayerPrefs.GetInt("RecordReplay", 1) == 1 && EveryplayAvailable)
        {
            if (Everyplay.IsPaused())
            {
                Everyplay.ResumeRecording();
            }
            else
            {
                Everyplay.StartRecording();
            }
        }

        
        player.Ready = false;
        player.IsDead = false;

        gameover = false;

        Glow.GetComponent<Renderer>().sharedMaterial.SetColor("_color", GlowColors[_index]);
        light_1.SetColor("_color", GlowColors[_index]);
        electric.SetColor("_color", GlowColors[_index]);
        Directional.color = GlowColors[_index];
        player.hitPatCol = GlowColors[_index];
        glowCol = GlowColors[_index];

        // Restores the speed the run had reached, which KillPlayer had set back to 1.
        Time.timeScale = _tempTime;
	}

    public void Looped()
    {
        // The first loop of a run switches to the loop music and hides the best marker. Later
        // loops skip this while that track is playing.
        if(!AudioController.IsPlaying("FutureWorld_PressOn_Loop"))
        {
            AudioController.PlayMusic("FutureWorld_PressOn_Loop");
        
            Best.gameObject.SetActive(false);
        }

        player.transform.position = new Vector3(player.transform.position.x, player.transform.position.y, 0);

        // Drop receives the count before it is incremented, so the first loop drops block 0.
        dropper.Drop(loops);
        loops++;
        _currentrun++;

        // Speed grows in a straight line: 20 loops after a start at 1, timeScale is 1.2.
        Time.timeScale += 0.01f;
        _tempTime = Time.timeScale;


        SIS.DBManager.IncreaseFunds("credits", 1);
        
        creditText.text = SIS.DBManager.GetFunds("credits").ToString();

        RefreshCreditAnim();

        TutorialManager.loops = loops;
        ScoreManager.Instance.IncrementAchievement("firstloop");
        ScoreManager.Instance.IncrementAchievement("100loops");
        ScoreManager.Instance.IncrementAchievement("1000loops");
        ScoreManager.Instance.IncrementAchievement("10000loops");

        // Every fifth loop advances the colour and reports achievements named after the loop. For
        // example, loop 10 reports loop10, plus loop10clean if no continue has been used.
        if (loops % 5 == 0)
        {
            _index++;
            if (_index >= GlowColors.Length)
            {
                _index = 0;
            }

            ScoreManager.Instance.IncrementAchievement("loop" + loops);

            if (continues == 1)
            {
                ScoreManager.Instance.IncrementAchievement("loop" + loops + "clean");
            }

            Glow.GetComponent<Renderer>().sharedMaterial.SetColor("_color", GlowColors[_index]);
            Directional.color = GlowColors[_index];
            light_1.SetColor("_color", GlowColors[_index]);
            electric.SetColor("_color", GlowColors[_index]);
            player.hitPatCol = GlowColors[_index];
            glowCol = GlowColors[_index];

            AudioController.Play("colour");
        }

        // The particle sets swap at exactly 50 loops. The player's 50-loop effect plays only if
        // the stored best is below 50.
        if (loops == 50)
        {
            particles.SetActive(false);
            particles50.SetActive(true);
        }

        if (loops == 50 && bestLoops < 50)
		{
			player.Player50();
		}
    }

	public void KillPlayer()
	{
        TutorialManager.tutClear();

		// gameover stops a second death from running this again until the next reset clears it.
		if (!gameover) 
		{
            _gamePlaying = false;
            gameover = true;

            // Speed returns to normal for the continue UI, while _tempTime keeps the run's speed
            // for ContinueGo.
            Time.timeScale = 1;

            player.IsDead = true;
            player.Dead ();

            //check for new best
            if (bestrun < _currentrun)
            {
                bestrun = _currentrun;
            }

            ShowContinue();
		}
	}


    //////////////////////////////////////////////////////////////////////////////////////////    PauseHandling
    void OnApplicationPause(bool pauseStatus)
    {
        GamePaused(pauseStatus);
    }

    void OnApplicationFocus(bool focusStatus)
    {
    }

    private void GamePaused(bool paused)
    {
        Debug.Log("GamePaused");
        // Applies only while a run is playing. Leaving the app freezes time. Returning cancels any
        // countdown in progress, stops the player, restores the speed and starts a fresh
        // three-step countdown.
        if (_gamePlaying)
        {
            //when the app comes back out of focus
            if (paused)
            {
                Time.timeScale = 0;
            }
            else //when the app comes back into focus
            {
                LeanTween.cancel(continueRing.gameObject);

                continueObj.SetActive(false);
                player.Ready = true;
                player.StopRunning();
                
                _conCount = 3;

                Time.timeScale = _tempTime;

                ContinueCountDown();
            }
        }
    }
    //////////////////////////////////////////////////////////////////////////////////////////    End PauseHandling


    private void ContinueCountDown()
    {
        continueRing.color = new Color(1, 1, 1, 1);
        
        // Each call shows the current number, fades the ring over one second and then calls itself
        // again. With _conCount at 3, the player sees 3, 2, 1, and the fourth call resumes play.
        if (_conCount < 1)
        {
            continueObj.SetActive (false);
            _conCount = 3;

            ContinueGo();

            AudioController.PlayMusic("FutureWorld_PressOn_Loop");
        }
        else
        {
            AudioController.Play("clock");
            continueObj.SetActive(true);
            continueCount.text = _conCount.ToString();

            LeanTween.alpha(continueRing.rectTransform, 0, 1).setOnComplete(ContinueCountDown);
            _conCount--;
        }
    }

    /// <summary>
    /// The cost is 5 credits per continue, one step less once ads are off. With continues = 2, that
    /// is 10 while ads are shown and 5 otherwise.
    /// </summary>
    public void ShowContinue()
    {
        //get continue click number
        int val = (continues - (ShowAds ? 0 : 1)) * 5;

        //show uimanager end of game, with hidden/disabled bits
        UIManager.ShowContinue(val, ShowAds);
    }

    public void getHighScore()
	{
		UIManager.GameOver (true);
		
		// Only a larger loop count replaces the stored high score. The leaderboard gets whichever
		// value is higher, and bestLoops is read again afterwards.
		int _high = PlayerPrefs.GetInt ("Highscore");
		if (loops > _high)
		{
			PlayerPrefs.SetInt ("Highscore", loops);
			PlayerPrefs.Save();
			
			//store leader board value here
            ScoreManager.Instance.ReportScore ("leader1", loops);   
		}
        else
        {
            ScoreManager.Instance.ReportScore ("leader1", _high);    
        }

        bestLoops = PlayerPrefs.GetInt("Highscore");
    }

    /// <summary>
    /// Logs which menu opened the leaderboard before showing it; ShowAchieve does the same for
    /// achievements.
    /// </summary>
    public static void ShowLeader(string fromMenu = "main")
    {
		SingletonMonoBehaviour<CalriZo.GameAnalytics> .Instance.LogEvent("viewLeaderboard", "menu", fromMenu);
		ScoreManager.Instance.ShowLeaderboardsUi();
    }

    public static void ShowAchieve(string fromMenu = "main")
    {	
		SingletonMonoBehaviour<CalriZo.GameAnalytics>.Instance.LogEvent("viewAchievements", "menu", fromMenu);
		ScoreManager.Instance.ShowAchievementsUi();
	}
}
