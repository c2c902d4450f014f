/*
 * Drives the options panel. On start it loads four on/off settings from PlayerPrefs into the
 * toggles, each defaulting to on. Each toggle handler writes its setting back and applies it at
 * once to audio volumes, camera shake or the player's arms. Close_OnClick writes PlayerPrefs to
 * disk, hands control to the main menu or the game-over screen, and destroys the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class OptionsManager : MonoBehaviour
{
    public Image Background;
    public Toggle HandsToggle;
    public Toggle ShakeToggle;
    public Toggle MusicToggle;
    public Toggle SFXToggle;
    public bool fromMenu;

    public Text VersionText;

    /// <summary>
    /// _init is true only while Start pushes the saved values into the toggles. Setting isOn raises
    /// each Toggle's onValueChanged, and the handlers return early on _init, so loading does not
    /// replay the confirm sound or rewrite prefs.
    /// </summary>
    private bool _init;

    // Use this for initialization
    void Start()
    {
        _init = true;

        VersionText.text = string.Format("Ver: {0}", CurrentBundleVersion.version);

        Background.color = GameManager.Instance.glowCol;

        var hands = PlayerPrefs.GetInt("ShowHands", 1) == 1;
        var shake = PlayerPrefs.GetInt("Shake", 1) == 1;
        var music = PlayerPrefs.GetInt("music", 1) == 1;
        var sfx = PlayerPrefs.GetInt("sfx", 1) == 1;

        HandsToggle.isOn = hands;
        ShakeToggle.isOn = shake;
        MusicToggle.isOn = music;
        SFXToggle.isOn = sfx;
        _init = false;
    }

    public void Close_OnClick()
    {
        // The SetInt calls in the handlers stay in memory until Save, so this writes them before
        // the panel goes away.
        PlayerPrefs.Save();
        // fromMenu picks the return path: true calls LaunchMainMenu, and false goes back through
        // GameOver.
        if (fromMenu)
            uiManager.Instance.LaunchMainMenu(true);
        else
            uiManager.Instance.GameOver(false);
        Destroy(gameObject);
    }

    public void ShowHands_OnChange(bool value)
    {
        if (_init) return;
        AudioController.Play("affirm1");
        PlayerPrefs.SetInt("ShowHands", value ? 1 : 0);
        GameManager.Instance.ArmsOn = value;
        // Turning arms on activates them before tweening to the idle pose. Turning them off only
        // tweens them away, and PlayerArmsOffScreen deactivates them at the end if ArmsOn is still
        // false.
        if (value)
        {
            GameManager.Instance.player.Arms.SetActive(true);
            GameManager.Instance.player.PlayerArmsIdle();
        }
        else
            GameManager.Instance.player.PlayerArmsOffScreen();
    }
    public void Shake_OnChange(bool value)
    {
        if (_init) return;
        AudioController.Play("affirm1");
        PlayerPrefs.SetInt("Shake", value ? 1 : 0);
        // Enabling shake fires one shake as a preview, while disabling it has no immediate effect.
        if (value) Thinksquirrel.Utilities.CameraShake.ShakeAll();
    }
    public void Music_OnChange(bool value)
    {
        if (_init) return;
        // Off lowers the music category to 0.01 rather than 0.
        AudioController.SetCategoryVolume("music", value ? 1 : 0.01f);
        PlayerPrefs.SetInt("music", value ? 1 : 0);
        AudioController.Play("affirm1");
    }
    public void SFX_OnChange(bool value)
    {
        if (_init) return;
        AudioController.SetCategoryVolume("sfx", value ? 1 : 0.01f);
        // The sfx toggle also drives the 3D category, so both are muted or restored together.
        AudioController.SetCategoryVolume("3D", value ? 1 : 0.01f);
        PlayerPrefs.SetInt("sfx", value ? 1 : 0);
        AudioController.Play("affirm1");
    }

    public void RateApp_OnClick()
    {
        AudioController.Play("affirm1");
    }

    public void ContactUs_OnClick()
    {
        AudioController.Play("affirm1");
        Application.OpenURL("http://www.game-studio.example/support");

    }
}
