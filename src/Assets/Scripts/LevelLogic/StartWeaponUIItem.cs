/*
 * Backs one card in the start-screen weapon carousel, either a weapon or the always-available "no
 * weapon" entry. UpdateState compares the player's recharge end time with the current time to mark
 * the card locked or unlocked. While it is locked, the UpdateTime coroutine shows a countdown and
 * keeps the repair price current. When the countdown ends, it calls UpdateState again. Clicks
 * either scroll the carousel to this card or, when the card is already selected, open its weapon
 * info window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;

public class StartWeaponUIItem : MonoBehaviour
{
	public WeaponData data;

	public WeaponState state;
	public bool initialized;
	public Text weaponPriceTxt;
	public Text timerTxt;
	public Text useAmountTxt;

	public GameObject timer_info;
	public Image weaponIcon;
	public Image background;
	public Sprite selectedBackground;
	public Sprite notSelectedBackground;
	public GameObject selectedIcon;
	public Sprite noWeaponSprite;

	public Sprite lockedBackground;
	public Sprite unlockedBackground;

	public bool available;
	public bool noWeapon;
	public PlayerWeapon pWeapon;

	/// <summary>
	/// Last computed repair cost, shown by OnCentered when this locked card is centred.
	/// </summary>
	private int price;

	public void Initialize(WeaponData wData)
	{
		initialized = true;
		if(wData != null)
		{
			data = wData;
			pWeapon = PlayerProperties.instance.GetPlayerWeaponData(wData.weaponID);

			useAmountTxt.gameObject.SetActive(true);
			useAmountTxt.text = data.useAmount.ToString();
			if (wData.icon != null)
			{
				weaponIcon.sprite = wData.icon;
			}
		} else
		{
			useAmountTxt.gameObject.SetActive(false);
			weaponIcon.sprite = noWeaponSprite;
			noWeapon = true;
			available = true;
		}
	}

	/// <summary>
	/// No-weapon cards are skipped. Any running countdown is stopped first, so repeated calls never
	/// leave two timers running.
	/// </summary>
	public void UpdateState()
	{
		if (data == null) return;
		StopCoroutine("UpdateTime");

		if (pWeapon.endRechargeTime > UnbiasedTime.Instance.Now())
		{
			state = WeaponState.LOCKED_BY_TIME;

            timer_info.SetActive(true);
			Color c = Color.white;
			c.a = 0.3f;
			// A locked weapon's icon is drawn at 30% opacity.
			weaponIcon.color = c;
			available = false;
		} else
		{
			available = true;
			state = WeaponState.UNLOCKED;
			timer_info.SetActive(false);
			weaponIcon.color = Color.white;

			if (data == StartLevelManager.instance.startWeaponSelected)
			{
				StartLevelManager.instance.OnSelectedWeaponAvailable();
			}
		}


		if (state == WeaponState.LOCKED_BY_TIME)
		{
			StartCoroutine("UpdateTime");
		}
	}

	public void OnCentered()
	{
		if (data != null) {
			if (!available) {
				StartLevelManager.instance.repairPriceLabel.text = price.ToString();
			}
		}
	}

	/// <summary>
	/// A click on the already-selected weapon opens its info window, but only when weaponID is
	/// above 0. Any other click scrolls the carousel to this card's position.
	/// </summary>
	public void OnClickItem()
	{
		if(data != null && StartLevelManager.instance.startWeaponSelected != null && StartLevelManager.instance.startWeaponSelected.weaponID == data.weaponID)
		{
			if(data.weaponID > 0)
			{
				WeaponInfoWindowController.instance.ShowWindow(data);
			}
		} else
		{
			StartLevelManager.instance.scroll.GoToScreen(transform.GetSiblingIndex());
		}
	}

	/// <summary>
	/// Each frame shows the remaining time as mm:ss. The price is recomputed on the first pass and
	/// whenever the remaining whole seconds are a multiple of 5. Price is seconds left divided by
	/// 0.3, rounded: 2:30 left gives 150 / 0.3 = 500. It is written into the shared WeaponData that
	/// OnClickRepair charges.
	/// </summary>
	public IEnumerator UpdateTime()
	{
		bool first = true;
		do
		{
			TimeSpan t = pWeapon.endRechargeTime - UnbiasedTime.Instance.Now();
			timerTxt.text = t.Minutes.ToString("00") + ":" + t.Seconds.ToString("00");
			if ((int)t.TotalSeconds % 5 == 0 || first)
			{
				first = false;
				float repairPricePerMinuteWaited = 0.3f;
				price = Mathf.RoundToInt(((t.Minutes * 60) + t.Seconds) / repairPricePerMinuteWaited);
				data.repairPrice = price;
				if (data == StartLevelManager.instance.startWeaponSelected)
				{
					StartLevelManager.instance.repairPriceLabel.text = data.repairPrice.ToString();
				}
			}
			yield return null;
		} while (pWeapon.endRechargeTime > UnbiasedTime.Instance.Now());

		// Once the recharge time passes, UpdateState marks the card unlocked and shows the play
		// button if this weapon is selected.
		UpdateState();
	}
}
