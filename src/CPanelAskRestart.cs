/*
 * A confirmation panel for restarting progress. Show fills the trophy total from the player's
 * UltCoin count and enables the restart button only when IsEnableRestart allows it. Pressing
 * restart resets player data and loads the scene at build index 1, with UI events switched off
 * around the reset.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CPanelAskRestart : CPanel
{
    public Text TextTotalTophy;
    public Text TextPermanetItems;
    public Text TextEarnedTrophy;
    public Button ButtonRestart;

    public override void Show()
    {
        base.Show();

        // UltCoin is shown as the total; the earned count on the next lines is a fixed "1".
        TextTotalTophy.text = MonoSingleton<PlayerDataManager>.Instance.UltCoin.ToString();
        TextEarnedTrophy.text = "1";
        ButtonRestart.interactable = MonoSingleton<PlayerDataManager>.Instance.IsEnableRestart();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnPressRestart()
    {
        // UI input is switched off so no other button can react while player data is being reset.
        MonoSingleton<UIManager>.Instance.DisableEventSystem();
        MonoSingleton<PlayerDataManager>.Instance.Restart();
        // Build index 1 refers to the scene order in the build settings, not to a scene name.
        SceneManager.LoadScene(1);
        MonoSingleton<UIManager>.Instance.EnableEventSystem();
    }
}
