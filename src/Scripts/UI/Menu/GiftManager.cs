/*
 * A farm window that builds up gold over time. The amount is the hours since the last take, times
 * the summed goldPerHour of all farm items, times the factor for the player's rescued-farmer
 * level, rounded down. Update refreshes the label while the window is open, and OnClickTake
 * credits the amount and restarts the clock.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class FarmItemData
{
    public string keyName;
    public int goldPerHour;
}

public class GiftManager : BaseWindow
{
    public static GiftManager instance;

    public Button takeButton;
    public GameObject info_tutorial;
    public GameObject infoPanel;
    public Text goldAmountTxt;

    //Gold multiplier by the number of farmers rescued
    public float[] multiplyFactorByFarmers;

    public List<FarmItemData> farmItems;

    private void Awake()
    {
        instance = this;
    }

    public void Initialize()
    {
        goldAmountTxt.text = GetGoldAmount().ToString();
    }

    private void Update()
    {
        if (window.activeSelf)
        {
            goldAmountTxt.text = GetGoldAmount().ToString();
        }
    }

    public int GetGoldAmount()
    {
        PlayerData data = PlayerProperties.instance.playerData;
        double hours = (UnbiasedTime.Instance.Now() - data.farmData.lastTakenDateTime).TotalHours;

        int goldPerHour = 0;
        foreach (FarmItemData item in farmItems)
        {
            goldPerHour += item.goldPerHour;
        }

        // For example, 2.5 hours with items of 10 and 20 per hour and a factor of 1.5 gives
        // floor(2.5 × 30 × 1.5) = 112.
        return Mathf.FloorToInt((float)hours * goldPerHour * multiplyFactorByFarmers[data.levelData.rescueFarmerLevel]);
    }

    public void OnClickTake()
    {
        int amount = GetGoldAmount();
        // Returning at zero keeps the clock running, so less than a whole coin of build-up is not
        // thrown away.
        if (amount <= 0)
        {
            return;
        }

        PlayerProperties.instance.playerData.farmData.lastTakenDateTime = UnbiasedTime.Instance.Now();
        PlayerProperties.instance.OnAddCurrency(amount);
        UIController.instance.OnTakeGoldInFarm(takeButton.transform.position, amount);
        // This is recomputed after the clock reset, so the label drops back to about zero.
        goldAmountTxt.text = GetGoldAmount().ToString();
    }

    public override void OnShowWindow()
    {
        base.OnShowWindow();
        window.SetActive(true);
        TutorialController.instance.OnClickFarmButton();
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }
}
