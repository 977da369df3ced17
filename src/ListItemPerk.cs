/*
 * Drives one row of the perk shop. SetData must give the perk index and list position before Start
 * fills in the icon, name, description and cost. The description is the localized text for "Perk_"
 * plus the ability type, formatted with the ability value. Every fixed step the buy button is
 * enabled when the perk is affordable, and the owned marker shows whenever PlayerDataManager
 * reports the perk enabled. Buying spends the cost, enables the perk, raises the prime-time gauge
 * and saves.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ListItemPerk : MonoBehaviour
{
	public Image ImageIcon;
	public Text TextPerkName;
	public Text TextPerkDesc;

	public Button ButtonBuy;
	public ViewBigNumber ViewBigNumberCost;
	public Image ImageBackground;

	public GameObject ObjSetted;

	int PerkIndex;
	int ListOrderIndex;

	public void SetData(int perkIndex, int listOrderIndex)
	{
		PerkIndex = perkIndex;
		ListOrderIndex = listOrderIndex;
	}

	// Use this for initialization
	void Start ()
    {
		PerkData data = MonoSingleton<DataManager>.Instance.dicPerkData[PerkIndex];

		// If the icon fails to load, the prefab's sprite is kept.
		Sprite sprite = Resources.Load<Sprite>(string.Format("Perk/{0}", data.IconNo));
		if(sprite)
		{
			ImageIcon.sprite = sprite;
		}
		TextPerkName.text = data.Name;

		Util.SetFont(TextPerkDesc);
		TextPerkDesc.text = string.Format(MonoSingleton<DataManager>.Instance.GetLangValue("Perk_" + data.AbilityType), data.AbilityValue);

		ViewBigNumberCost.SetData(data.CostValue, "$");

		MonoSingleton<UIManager>.Instance.SetListItemBackgroundSize(ImageBackground, ListOrderIndex, true);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

	void FixedUpdate()
	{
		if(MonoSingleton<PlayerDataManager>.Instance.Money < MonoSingleton<DataManager>.Instance.dicPerkData[PerkIndex].CostValue)
		{
			ButtonBuy.interactable = false;
		}
		else
		{
			ButtonBuy.interactable = true;
		}

		// Ownership is read again every step, so the row follows perk changes made anywhere.
		Set(MonoSingleton<PlayerDataManager>.Instance.EnablePerk(PerkIndex));
	}
	
	public void OnPressBuy()
	{
		// Affordability is checked again on press, because money may have changed since the last
		// fixed step.
		if(MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.dicPerkData[PerkIndex].CostValue)
		{
			MonoSingleton<PlayerDataManager>.Instance.DecreaseMoney(MonoSingleton<DataManager>.Instance.dicPerkData[PerkIndex].CostValue);

			MonoSingleton<PlayerDataManager>.Instance.OpenEnablePerk(PerkIndex);
			MonoSingleton<PlayerDataManager>.Instance.IncreasePrimeTimeGauge(MonoSingleton<DataManager>.Instance.HeaderData.IncPrimeTimeValueByManagerOrItem);			
			MonoSingleton<PlayerDataManager>.Instance.SaveData();
			Set(true);
			AudioController.Play("sfx_hire");
		}
	}

	void Set(bool setted)
	{
		ObjSetted.SetActive(setted);
		ButtonBuy.gameObject.SetActive(!setted);
	}
}
