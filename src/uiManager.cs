using UnityEngine;

/// <summary>
/// The scene's UI switchboard: opens each panel by instantiating its prefab under the canvas and
/// handing it its values, and passes game actions on to GameManager. Panels destroy themselves,
/// so each is instantiated afresh.
/// </summary>
public class uiManager : MonoBehaviour
{
    public static uiManager Instance { get; private set; }

    public Transform Canvas;
    public GameObject MainMenuPrefab;
    public GameObject GameOverPrefab;
    public GameObject ContinuePrefab;
    public GameObject OptionsPrefab;

    private void Awake()
    {
        Instance = this;
    }

    /// <summary>
    /// reset is true when coming back from a finished run or the options, so the stage is put
    /// back first; false after the intro.
    /// </summary>
    public void LaunchMainMenu(bool reset)
    {
        if (reset)
        {
            GameManager.Instance.Initiate();
        }
        Instantiate(MainMenuPrefab, Canvas);
    }

    public void GameOver(bool withAnimation)
    {
        Instantiate(GameOverPrefab, Canvas).GetComponent<GameOverUIManager>().GameOver(withAnimation);
    }

    public void ShowContinue(int cost, bool withAds)
    {
        Instantiate(ContinuePrefab, Canvas).GetComponent<ContinueUIManager>().Show(cost, withAds);
    }

    public void ShowOptions(bool fromMenu)
    {
        Instantiate(OptionsPrefab, Canvas).GetComponent<OptionsManager>().fromMenu = fromMenu;
    }

    public void StartGame()
    {
        GameManager.Instance.StartGame();
    }

    public void Continue()
    {
        GameManager.Instance.Continue();
    }

    public void SetBest()
    {
        GameManager.Instance.SetBest();
    }
}
