/*
 * Drives one weapon card in the market list. Initialize fills in the name, icons, use count and
 * new-badge, then UpdateState chooses LOCKED, LOCKED_BY_TIME or UNLOCKED. That choice depends on
 * ownership, player level and the recharge end time. While the card is enabled and recharging,
 * UpdateTime counts down and reprices the repair, and it re-runs UpdateState when time runs out.
 * The click handlers spend currency to repair, start an in-app purchase, or open the info window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;

public class WeaponUIItem : MonoBehaviour
{
    public WeaponData data;
    /// <summary>
    /// Guards OnEnable and OnDisable so the countdown coroutine is not touched before Initialize
    /// has set pWeapon.
    /// </summary>
    bool initialized;
    public Text weaponNameTxt;
    public Image weaponIcon;
    public Image background;
    public Image weaponTypeIcon;
    public GameObject notification;
    public GameObject infoIcon;
    public Sprite lockedBackground;
    public Sprite unlockedBackground;
    public Text repairPriceLabel;
    public Text useAmount;
    public Text iapPriceLabel;

    [Header("Info de no disponible")]
    public GameObject not_available_info;
    public Text requireLevelTxt;

    [Header("Info de desbloquear en X tiempo")]
    public GameObject available_in_time_info;
    public Text leftTimeTxt;

    [Header("Info de disponible")]
    public GameObject available_info;

    [Header("Boton de Reparar")]
    public GameObject repairButton;
    public GameObject iapButton;

    public WeaponState state;

    public GameObject testPanel;

    /// <summary>
    /// Player's record for this weapon. It can be null, which UpdateState treats like an unowned
    /// weapon.
    /// </summary>
    private PlayerWeapon pWeapon;

    /// <summary>
    /// UpdateState runs before initialized is set. If the card is already enabled, the countdown
    /// starts only on its next OnEnable.
    /// </summary>
    public void Initialize(WeaponData wData)
    {
        this.data = wData;
        weaponNameTxt.text = LocalizationManager.GetTranslation(wData.keyName);
        pWeapon = PlayerProperties.instance.GetPlayerWeaponData(wData.weaponID);
        weaponTypeIcon.sprite = data.weaponType == WeaponType.BODY ? WeaponInfoWindowController.instance.bodyType : WeaponInfoWindowController.instance.distanceType;
        useAmount.text = data.useAmount.ToString();
        if (wData.icon != null)
        {
            weaponIcon.sprite = wData.icon;
        }
        notification.SetActive(pWeapon != null && pWeapon.isNew);
        UpdateState();
        initialized = true;
    }

    /// <summary>
    /// A weapon counts as usable if it was bought or the player's level meets requireLevel, and it
    /// is recharging while endRechargeTime is in the future. Unusable weapons show a white icon and
    /// buy button if they are in-app, otherwise a black icon and the not-available panel.
    /// </summary>
    public void UpdateState()
    {
        not_available_info.SetActive(false);
        if (pWeapon != null)
        {
            //Tiene el arma, comprobar si aun esta en recarga
            if (pWeapon.bought || PlayerProperties.instance.playerData.level >= data.requireLevel)
            {
                if (pWeapon.endRechargeTime > UnbiasedTime.Instance.Now())
                {
                    state = WeaponState.LOCKED_BY_TIME;
                    available_in_time_info.SetActive(true);
                    Color color = Color.white;
                    color.a = 0.3f;
                    weaponIcon.color = color;
                    repairButton.SetActive(true);
                }
                else
                {
                    state = WeaponState.UNLOCKED;
                    repairButton.SetActive(false);
                    iapButton.SetActive(false);
                    available_info.SetActive(true);
                    available_in_time_info.SetActive(false);
                    weaponIcon.color = Color.white;
                }
                infoIcon.SetActive(true);
                background.color = MarketManager.instance.unlockedWeaponColorBackground;
            }
            else
            {
                background.color = MarketManager.instance.lockedWeaponColorBackground;
                state = WeaponState.LOCKED;
                available_info.SetActive(false);
                if (data.iap)
                {
                    weaponIcon.color = Color.white;
                    iapButton.SetActive(true);
                    not_available_info.SetActive(false);
                    infoIcon.SetActive(true);
                }
                else
                {
                    infoIcon.SetActive(false);
                    weaponIcon.color = Color.black;
                    iapButton.SetActive(false);
                    not_available_info.SetActive(true);
                }
                // Only the next weapon to unlock reveals its required level, using the "dia" key.
                // All others show "???".
                if(data == WeaponManager.instance.NextWeaponAvailable())
                {
                    requireLevelTxt.text = LocalizationManager.GetTranslation("dia") + " " + data.requireLevel;
                }
                else
                {
                    requireLevelTxt.text = "???";
                }
            }
        }
        else
        {
            background.color = MarketManager.instance.lockedWeaponColorBackground;
            state = WeaponState.LOCKED;
            available_info.SetActive(false);
            if (data.iap)
            {
                weaponIcon.color = Color.white;
                iapButton.SetActive(true);
                not_available_info.SetActive(false);
                infoIcon.SetActive(true);
            }
            else
            {
                infoIcon.SetActive(false);
                weaponIcon.color = Color.black;
                iapButton.SetActive(false);
                not_available_info.SetActive(true);
            }

            if (data == WeaponManager.instance.NextWeaponAvailable())
            {
                requireLevelTxt.text = LocalizationManager.GetTranslation("dia") + " " + data.requireLevel;
            }
            else
            {
                requireLevelTxt.text = "???";
            }
        }
    }

    /// <summary>
    /// The countdown only runs while the card is visible. Re-enabling a recharging card restarts
    /// it.
    /// </summary>
    private void OnEnable()
    {
        if (state == WeaponState.LOCKED_BY_TIME && initialized)
        {
            StartCoroutine("UpdateTime");
        }
    }

    private void OnDisable()
    {
        if (initialized)
        {
            StopCoroutine("UpdateTime");
        }
    }

    /// <summary>
    /// Updates every frame until endRechargeTime passes, then refreshes the state.
    /// </summary>
    public IEnumerator UpdateTime()
    {
        bool first = true;
        do
        {
            TimeSpan span = pWeapon.endRechargeTime - UnbiasedTime.Instance.Now();
            leftTimeTxt.text = span.Minutes.ToString("00") + ":" + span.Seconds.ToString("00");
            // The price is recomputed on the first frame and on any frame whose whole remaining
            // seconds are a multiple of 5. For example, 1:30 left gives (60 + 30) / 0.3 = 300.
            if (((int)span.TotalSeconds) % 5 == 0 || first)
            {
                first = false;
                float repairCostPerSecond = 0.3f;
                data.repairPrice = Mathf.RoundToInt((span.Minutes * 60 + span.Seconds) / repairCostPerSecond);
                repairPriceLabel.text = data.repairPrice.ToString();
            }
            yield return null;
        } while (pWeapon.endRechargeTime > UnbiasedTime.Instance.Now());
        UpdateState();
    }
    
    public void OnClickRepair()
    {
        // Charges the price last computed by UpdateTime. Moving endRechargeTime to now makes the
        // running countdown end and flip the card to UNLOCKED.
        if (PlayerProperties.instance.playerData.currency >= data.repairPrice)
        {
            pWeapon.endRechargeTime = UnbiasedTime.Instance.Now();
            PlayerProperties.instance.OnSpendCurrency(data.repairPrice);
        }
        else
        {
            //ABRIR TIENDA
            IapsWindowController.instance.ShowWindow();
        }
    }
    

    public void OnClickBuy()
    {
        MarketManager.instance.BuyProductID(data.bundleName);
    }


    /// <summary>
    /// Locked non-in-app weapons ignore clicks. Opening the window also clears the new-badge and
    /// reports the weapon as seen.
    /// </summary>
    public void OnClickIcon()
    {
        if (PlayerProperties.instance.playerData.level < data.requireLevel && !data.iap)
        {
            return;
        }
        WeaponInfoWindowController.instance.ShowWindow(data, false);
        if (notification.activeSelf)
        {
            WeaponManager.instance.OnWeaponSeenInMarket(data);
            notification.SetActive(false);
        } 
}
}
