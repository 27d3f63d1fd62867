/*
 * The weapon shop window. Initialize builds an item for each weapon marked available in the shop
 * and sets the badge counting new weapons. Prices and purchases go through StoreService. A paid
 * answer for a gold bundle goes to IapsWindowController; any other product is matched to a weapon
 * by bundle name, marked bought in the player's data, saved, and its shop item rebuilt.
 */
using System.Collections.Generic;
using Billing;
using UnityEngine;
using UnityEngine.UI;

public class MarketManager : BaseWindow
{
    public static MarketManager instance;

    public GameObject weapon_ui_prefab;
    public Transform layout;
    public List<WeaponUIItem> items;

    public Color unlockedWeaponColorBackground;
    public Color lockedWeaponColorBackground;

    public Text notificationAmountTxt;

    public List<WeaponEffectReference> effects;

    private void Awake()
    {
        instance = this;
    }

    public void Initialize()
    {
        items = new List<WeaponUIItem>();
        foreach (WeaponData w in WeaponManager.instance.weapons)
        {
            if (w.availableInShop)
            {
                WeaponUIItem item = Instantiate(weapon_ui_prefab, layout).GetComponent<WeaponUIItem>();
                item.Initialize(w);
                items.Add(item);
            }
        }

        UpdateNotificationAmount();
    }

    public override void OnShowWindow()
    {
        base.OnShowWindow();
        window.SetActive(true);
    }

    public override void OnHideWindow()
    {
        base.OnHideWindow();
        window.SetActive(false);
    }

    public void UpdateNotificationAmount()
    {
        int amount = PlayerProperties.instance.playerData.weapons.FindAll(w => w.isNew).Count;
        notificationImage.SetActive(amount > 0);
        notificationAmountTxt.text = amount.ToString();
    }

    //Prices as the store lists them
    public void UpdatePriceLabels()
    {
        foreach (WeaponUIItem item in items)
        {
            if (item.data.iap)
            {
                // Only weapons flagged as in-app purchases get a store price; the other labels are
                // left as they are.
                item.iapPriceLabel.text = StoreService.LocalizedPrice(item.data.bundleName);
            }
        }

        foreach (GoldIAP iap in IapsWindowController.instance.iapOptions)
        {
            iap.priceLabel.text = StoreService.LocalizedPrice(iap.bundle);
        }
    }

    public void BuyProductID(string productId)
    {
        // The waiting window stays up until OnPurchaseAnswered hides it, whether or not the
        // purchase was paid.
        WaitingGeneralWindowController.instance.ShowWindow(WaitingGeneralWindowController.WaitType.IAP);
        StoreService.Purchase(productId, OnPurchaseAnswered);
    }

    private void OnPurchaseAnswered(string productId, bool paid)
    {
        WaitingGeneralWindowController.instance.HideWindow();

        //Nothing is granted unless the store says it was paid
        if (!paid)
        {
            return;
        }

        // Gold bundles are checked first, so a product id that matches both a gold bundle and a
        // weapon gives gold.
        if (IapsWindowController.instance.iapOptions.Exists(iap => iap.bundle == productId))
        {
            IapsWindowController.instance.OnBoughtGold(productId);
            return;
        }

        WeaponData data = WeaponManager.instance.weapons.Find(w => w.bundleName == productId);
        PlayerWeapon pw = PlayerProperties.instance.GetPlayerWeaponData(data.weaponID);
        if (pw == null)
        {
            // A weapon with no saved record is added with its data's useAmount; an existing record
            // keeps its values and only has bought set.
            pw = new PlayerWeapon(data.weaponID, data.useAmount, true, true);
            PlayerProperties.instance.playerData.weapons.Add(pw);
        }
        pw.bought = true;
        PlayerProperties.instance.SavePlayerData();

        // Rebuilding the weapon's shop item makes it show the new bought state.
        items.Find(i => i.data == data).Initialize(data);
        UpdateNotificationAmount();
    }

    //Particles of the weapon shown in the info window
    public void ChangeEffect(int weaponID)
    {
        foreach (WeaponEffectReference e in effects)
        {
            // Each effect is on only when its id matches, so an id with no effect turns them all
            // off.
            e.effect.SetActive(e.weaponID == weaponID);
        }
    }
}
