/*
 * Drives one row of the manager hiring list. SetData must supply the product index and the list
 * position before Start runs, because Start loads the manager's portrait, name, formatted cost and
 * product name from that product's data. Every fixed step the hire button is enabled only when the
 * product is owned and affordable. Hiring spends the cost, raises the prime-time gauge, marks the
 * manager as hired through GameMain, saves, and swaps the button for the hired marker.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ListItemManager : MonoBehaviour
{
	public Text TextManagerName;
	public Text TextManagerCost;
	public Button ButtonHire;
	public GameObject ObjAlreadySet;
	public Text TextManagerByProduct;

	public Image ImageIcon;
	public Image ImageBackground;

	int ProductIndex;
	int ListOrderIndex;

	public void SetData(int productIndex, int listOrderIndex)
	{
		ProductIndex = productIndex;
		ListOrderIndex = listOrderIndex;
	}

	// Use this for initialization
	void Start ()
    {
		// The portrait path is built from ManagerIconNo. If no sprite loads, the prefab's sprite
		// is kept.
		Sprite sprite = Resources.Load<Sprite>(string.Format("Managers/img_manager_cha_{0}", MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerIconNo));
		if(sprite)
		{
			ImageIcon.sprite = sprite;
			ImageIcon.SetNativeSize();
		}

		TextManagerName.text = MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerName;

		string parsedValue, metricPrefix;
		// The cost is split into a value and a metric prefix and shown as "$", the value, a space
		// and the prefix.
		BigNumberHelper.ToBigNumberString(MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost, out parsedValue, out metricPrefix);
		TextManagerCost.text = "$" + parsedValue + " " + metricPrefix;

		TextManagerByProduct.text = "runs " + MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].Name;

		MonoSingleton<UIManager>.Instance.SetListItemBackgroundSize(ImageBackground, ListOrderIndex, true);
		Set(MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[ProductIndex].IsHiredManager);
    }
	
	// Update is called once per frame
	void Update ()
    {
	}

	void FixedUpdate()
	{
		// Level 0 means the product is not owned yet, so hiring stays blocked even with enough
		// money.
		if(MonoSingleton<PlayerDataManager>.Instance.dicWorkingData[ProductIndex].Level == 0 
		|| MonoSingleton<PlayerDataManager>.Instance.Money < MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost)
		{
			ButtonHire.interactable = false;
		}
		else
		{
			ButtonHire.interactable = true;
		}
	}

	public void OnPressHire()
	{
		// Affordability is checked again on press, because money may have changed since the last
		// fixed step.
		if(MonoSingleton<PlayerDataManager>.Instance.Money >= MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost)
		{
			MonoSingleton<PlayerDataManager>.Instance.DecreaseMoney(MonoSingleton<DataManager>.Instance.dicProductData[ProductIndex].ManagerCost);
			MonoSingleton<PlayerDataManager>.Instance.IncreasePrimeTimeGauge(MonoSingleton<DataManager>.Instance.HeaderData.IncPrimeTimeValueByManagerOrItem);			
			MonoSingleton<GameMain>.Instance.SetHireManager(ProductIndex);
			MonoSingleton<PlayerDataManager>.Instance.SaveData();
			Set(true);
			AudioController.Play("sfx_hire");
		}
	}

	void Set(bool setted)
	{
		ObjAlreadySet.SetActive(setted);
		ButtonHire.gameObject.SetActive(!setted);
	}
}
