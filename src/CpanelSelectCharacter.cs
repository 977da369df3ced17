/*
 * A character selection panel. Show sets each character button's interactable state from
 * EnableCharacter. A button press records the index and asks a yes/no question, and a yes answer
 * closes the panel.
 */
using UnityEngine;
using UnityEngine.UI;

public class CpanelSelectCharacter : CPanel
{
    int selectedIndex = 0;

    public Button[] ButtonCharacters;

    public override void Show()
    {
        base.Show();

        // The loop covers every CharacterType below Max, so ButtonCharacters needs at least that
        // many elements.
        for(int i = 0; i < (int)CharacterType.Max; ++i)
        {
            // A button is interactable only when EnableCharacter returns false for its character.
            ButtonCharacters[i].interactable = 
                !MonoSingleton<PlayerDataManager>.Instance.EnableCharacter((CharacterType)i);
        }
    }

    // Use this for initialization
    void Start()
    {
        
    }

    public void OnPressCharacter(int index)
    {
        selectedIndex = index;

        string str = string.Format("Really {0} ?", DataManager.GetCharacterName((CharacterType)index));

        // PopupYes is passed as the callback for the yes answer.
        MonoSingleton<PopupManager>.Instance.OpenCommonYesNo(str, PopupYes);
    }

    void PopupYes()
    {
        Hide();
    }
}
