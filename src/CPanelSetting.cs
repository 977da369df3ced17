/*
 * A settings panel with a sound toggle, the app version, a help page, credits and a close button.
 * Start fills the version text and applies the stored sound state. The toggle flips
 * LocalDatas.SoundState, and updateView then applies the new state to the button sprite, the label
 * and the audio.
 */
using UnityEngine;
using UnityEngine.UI;

public class CPanelSetting : CPanel
{
    public Image ImageButtonSound;
    public Text TextButtonText;

    public Sprite SpriteButtonOff;
    public Sprite SpriteButtonOn;

    public Text TextAppVersion;

    void Start()
    {
        // The version string comes from the global config data.
        TextAppVersion.text = "version v." + GlobalSetting.ConfigData.AppVersion;
        updateView();
    }

    void Update()
    {

    }

    public void OnPressSound()
    {
        // The flag is flipped first, so updateView applies the new state.
        MonoSingleton<PlayerDataManager>.Instance.LocalDatas.SoundState =
            !MonoSingleton<PlayerDataManager>.Instance.LocalDatas.SoundState;

        updateView();
    }

    void updateView()
    {
        // The font is set before the label text is replaced.
        Util.SetFont(TextButtonText);

        if (MonoSingleton<PlayerDataManager>.Instance.LocalDatas.SoundState)
        {
            ImageButtonSound.sprite = SpriteButtonOn;
            TextButtonText.text = MonoSingleton<DataManager>.Instance.GetLangValue("PanelMenu_Setting_Sound_On");

            // Sound is unmuted before the click plays, so the click is heard. The music also
            // restarts whenever this branch runs, including from Start.
            AudioController.MuteSound(false);
            AudioController.EnableMusic(true);

            AudioController.Play("sfx_click");
            AudioController.PlayMusic("bgm_01", 1f, 0f, 0);
        }
        else
        {
            ImageButtonSound.sprite = SpriteButtonOff;
            TextButtonText.text = MonoSingleton<DataManager>.Instance.GetLangValue("PanelMenu_Setting_Sound_Off");

            // Turning sound off both mutes effects and disables music.
            AudioController.MuteSound(true);
            AudioController.EnableMusic(false);
        }
    }

    public void OnPressFAQ()
    {
        AudioController.Play("sfx_click");
        // The help page opens in the system browser.
        Application.OpenURL("https://help.example/hc/en-us");
    }

    public void OnPressCredit()
    {
        AudioController.Play("sfx_click");

        MonoSingleton<PopupManager>.Instance.OpenPopup(PopupType.Credit);
    }

    public void OnPressClose()
    {
        Hide();
    }
}
