/*
 * Each StartTutorial coroutine first checks its own done flag in LocalDatas and the playing flag,
 * and then runs playTutorial. playTutorial adds one shared listener to each target's Button and
 * can put a touch-here pointer under each target. It then waits frame by frame for a press. After
 * the press it removes the listener, destroys the pointers, sets the done flag through the given
 * action and saves, so a finished tutorial does not play again after loading.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// One-time tutorials. GameMain asks for them every fixed step while their conditions hold, so each
/// returns at once when it was done or another tutorial is playing. A tutorial points at its target
/// and ends when the target button is pressed.
/// </summary>
public class TutorialManager : MonoSingleton<TutorialManager>
{
    public GameObject PrefabTouchHere;

    [HideInInspector]
    public bool IsPlayingTutorial = false;

    public bool IsPlayableTutorial()
    {
        // This is also false while a popup is open. The StartTutorial coroutines themselves check
        // only the playing flag, not popups.
        return !IsPlayingTutorial && !MonoSingleton<PopupManager>.Instance.IsActive;
    }

    public IEnumerator StartTutorial_FirstMake(GameObject target)
    {
        JsonTableLocalData local = MonoSingleton<PlayerDataManager>.Instance.LocalDatas;
        if (local.DidTutorialFirstMake || IsPlayingTutorial)
            yield break;

        // FirstMake uses GameMain's own touch-here marker instead of the pointer prefab, so it
        // passes false for showPointer and turns the marker off when the tutorial ends.
        MonoSingleton<GameMain>.Instance.SetTutorialTouchHere(true);
        yield return playTutorial(new List<GameObject>() { target }, false, () => local.DidTutorialFirstMake = true);
        MonoSingleton<GameMain>.Instance.SetTutorialTouchHere(false);
    }

    public IEnumerator StartTutorial_FirstUpgrade(GameObject target)
    {
        JsonTableLocalData local = MonoSingleton<PlayerDataManager>.Instance.LocalDatas;
        if (local.DidTutorialFirstUpgrade || IsPlayingTutorial)
            yield break;

        yield return playTutorial(new List<GameObject>() { target }, true, () => local.DidTutorialFirstUpgrade = true);
    }

    public IEnumerator StartTutorial_FirstManager(GameObject target)
    {
        JsonTableLocalData local = MonoSingleton<PlayerDataManager>.Instance.LocalDatas;
        if (local.DidTutorialFirstManager || IsPlayingTutorial)
            yield break;

        yield return playTutorial(new List<GameObject>() { target }, true, () => local.DidTutorialFirstManager = true);
    }

    public IEnumerator StartTutorial_MoveNextStage(List<GameObject> targets)
    {
        JsonTableLocalData local = MonoSingleton<PlayerDataManager>.Instance.LocalDatas;
        if (local.DidTutorialMoveNextStage || IsPlayingTutorial)
            yield break;

        yield return playTutorial(targets, true, () => local.DidTutorialMoveNextStage = true);
    }

    /// <summary>
    /// Waits for a press on any target button, then marks the tutorial done and saves.
    /// </summary>
    IEnumerator playTutorial(List<GameObject> targets, bool showPointer, Action markDone)
    {
        // This is set before the wait, so every other StartTutorial call returns at once until
        // this tutorial ends.
        IsPlayingTutorial = true;

        bool pressed = false;
        UnityAction onPressed = () => pressed = true;
        List<GameObject> pointers = new List<GameObject>();

        foreach (GameObject target in targets)
        {
            // All targets share one delegate, so a press on any of them ends the tutorial, and
            // RemoveListener later removes exactly this delegate.
            target.GetComponent<Button>().onClick.AddListener(onPressed);

            if (showPointer)
            {
                GameObject pointer = Instantiate(PrefabTouchHere);
                pointer.transform.SetParent(target.transform, false);
                pointers.Add(pointer);
            }
        }

        while (!pressed)
        {
            yield return null;
        }

        foreach (GameObject target in targets)
        {
            // A target destroyed during the wait compares as false, so it is skipped here.
            if (target)
                target.GetComponent<Button>().onClick.RemoveListener(onPressed);
        }
        foreach (GameObject pointer in pointers)
        {
            Destroy(pointer);
        }

        markDone();
        // Saving here keeps the done flag even if the game quits before the next save.
        MonoSingleton<PlayerDataManager>.Instance.SaveData();
        IsPlayingTutorial = false;
    }
}
