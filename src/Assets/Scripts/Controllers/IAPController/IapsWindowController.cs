/*
 * A singleton gold shop window. ShowWindow fades in both backgrounds, parks each banner off-screen
 * to the left and slides them in 0.1s apart. HideWindow slides them out to the right in reverse
 * order and deactivates the window after the background fade. A purchase goes to MarketManager by
 * iapOptions index and returns through OnBoughtGold with the bundle id, which adds that option's
 * amount to the player's currency.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class IapsWindowController : MonoBehaviour
{

	public static IapsWindowController instance;
	public GameObject window;
	public bool canClose;
	public GameObject windowContent;
	public Image backgroundImage,backgroundItems;
	public Color activeColor;
	public Color itemsBackgroundColor;
	public RectTransform[] banners;
	public List<GoldIAP> iapOptions;

	private void Awake()
	{
		instance = this;
	}

	public void OnBoughtGold(string bundle)
	{
		
		
		Debug.Log(bundle);
		// The bundle must match an entry in iapOptions; otherwise Find yields null and reading
		// amount throws.
		var buyedIAP = iapOptions.Find(iap => iap.bundle==bundle);

		PlayerProperties.instance.OnAddCurrency(buyedIAP.amount);
		
		
	}
	
	public void ShowWindow()
	{
		AudioManager.instance.PlaySound("window");
		canClose = true;
		windowContent.GetComponent<RectTransform>().anchoredPosition=new Vector2(0,windowContent.GetComponent<RectTransform>().anchoredPosition.y);
		backgroundImage.color = Color.clear;
		backgroundImage.DOColor(activeColor, .4f);
		backgroundItems.color = Color.clear;
		backgroundItems.DOColor(itemsBackgroundColor, .4f);
		window.SetActive(true);
		var delay = 0f;
		foreach (var banner in banners)
		{
			// All banners are placed before any tween starts, so none is visible at its old
			// position while the others are still waiting on their delay.
			banner.anchoredPosition = new Vector2(-Screen.width-100,banner.anchoredPosition.y);
		}
		foreach (var banner in banners)
		{
			banner.DOAnchorPosX(0f, .2f).SetDelay(delay);
			delay += .1f;
		}

		foreach (var goldIap in iapOptions)
		{
			goldIap.amountLabel.text = goldIap.amount.ToString();
		}
	}

	public void HideWindow()
	{
		if (canClose)
		{
			canClose = false;
			var delay = 0f;
			for (int i = banners.Length-1; i >=0 ; i--)
			{
				var banner = banners[i];
				banner.DOAnchorPosX(Screen.width+100, .2f).SetDelay(delay);
				delay += .06f;
			}
			// The fade lasts 0.2s plus the summed stagger. With 3 banners the delays are 0, 0.06
			// and 0.12, so delay ends at 0.18 and the fade takes 0.38s. That outlasts the last
			// slide, which ends at 0.32s, before the window is deactivated.
			backgroundImage.DOColor(Color.clear, .2f+delay).OnComplete(OnFinishCloseAnimation);
			backgroundItems.DOColor(Color.clear, .2f+delay);
			AudioManager.instance.PlaySound("close");
		}
	}
	
	public void OnClickBuyIAP(int id)
	{
		// id is an index into iapOptions, matching the order of the buttons.
		MarketManager.instance.BuyProductID(iapOptions[id].bundle);
	}

	public void OnFinishCloseAnimation()
	{
		window.SetActive(false);
	}
}
