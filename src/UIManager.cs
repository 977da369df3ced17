using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using JsonFx.Json;

/// <summary>
/// Shared screen services of the main scene: messages, the money effect, list row backgrounds,
/// input blocking and the server time.
/// </summary>
public class UIManager : MonoSingleton<UIManager>
{
    public static SceneType CurrentSceneType;
    public static MonoBehaviour CurrentScene;

    public Sprite[] SpritesGameBG = new Sprite[(int)CharacterType.Max];
    /// <summary>
    /// Backgrounds of even and odd list rows.
    /// </summary>
    public Sprite[] SpritesListItemBackground = new Sprite[2];

    public GameObject ObjMessageAlarm;
    public Text TextMessageAlarm;
    public GameObject ObjGetMoneyEffect;

    Coroutine messageRoutine;
    Coroutine moneyEffectRoutine;

    public static void SetScene(SceneType sceneType, MonoBehaviour scene)
    {
        CurrentSceneType = sceneType;
        CurrentScene = scene;
    }

    /// <summary>
    /// Posts a NetReqTime to the time server. On "success" the gap between local and server time
    /// is kept; on any failure GettedServerTime is cleared and the need-network message shows.
    /// </summary>
    public IEnumerator getServerTimeNew(bool isAppStart)
    {
        PlayerDataManager player = MonoSingleton<PlayerDataManager>.Instance;

        NetReqTime request = new NetReqTime();
        request.COMMON.adId = PlayerDataManager.AdvertisingID ?? string.Empty;
        request.DATA.Add(new NetReqSubTime { REQ_TIME = ConvertFormat.GetTimeStampUtc() });

        Dictionary<string, string> headers = new Dictionary<string, string>();
        headers["Content-Type"] = "application/json";
        WWW www = new WWW(GlobalSetting.ConfigData.TimeServerUrl, Encoding.UTF8.GetBytes(JsonWriter.Serialize(request)), headers);
        yield return www;

        long serverTime = 0;
        NetRecvTime received = null;
        if (www.error == null)
        {
            try
            {
                received = JsonReader.Deserialize<NetRecvTime>(www.text);
            }
            catch (Exception e)
            {
                Debug.LogWarning("server time unreadable: " + e.Message);
            }
        }
        www.Dispose();

        if (received != null && received.COMMON != null && received.COMMON.result == "success"
            && received.DATA != null && received.DATA.RES_TIME != null
            && long.TryParse(received.DATA.RES_TIME.time, out serverTime))
        {
            player.timestampGap = ConvertFormat.GetTimeStampUtc() - serverTime;
            player.GettedServerTime = true;
        }
        else
        {
            player.GettedServerTime = false;
            ShowMessageAlarm(MonoSingleton<DataManager>.Instance.GetLangValue("Message_NeedNetwork"));
        }
    }

    /// <summary>
    /// Shows the message for two seconds; a new message restarts the time.
    /// </summary>
    public void ShowMessageAlarm(string message)
    {
        TextMessageAlarm.text = message;
        ObjMessageAlarm.SetActive(true);

        if (messageRoutine != null)
        {
            StopCoroutine(messageRoutine);
        }
        messageRoutine = StartCoroutine(hideAfter(ObjMessageAlarm, 2f));
    }

    public void ShowGetMoneyFullScreenEffect()
    {
        AudioController.Play("sfx_get_money");
        ObjGetMoneyEffect.SetActive(true);

        if (moneyEffectRoutine != null)
        {
            StopCoroutine(moneyEffectRoutine);
        }
        moneyEffectRoutine = StartCoroutine(hideAfter(ObjGetMoneyEffect, 1f));
    }

    IEnumerator hideAfter(GameObject obj, float seconds)
    {
        yield return new WaitForSeconds(seconds);

        obj.SetActive(false);
    }

    /// <summary>
    /// Rows alternate between the two backgrounds by their order; resize fits the image to it.
    /// </summary>
    public void SetListItemBackgroundSize(Image image, int order, bool resize)
    {
        image.sprite = SpritesListItemBackground[order % SpritesListItemBackground.Length];

        if (resize)
        {
            image.SetNativeSize();
        }
    }

    public void DisableEventSystem()
    {
        EventSystem.current.enabled = false;
    }

    public void EnableEventSystem()
    {
        EventSystem.current.enabled = true;
    }
}
