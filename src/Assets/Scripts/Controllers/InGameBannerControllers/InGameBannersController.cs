/*
 * A singleton host for in-game banners, built on WindowBase. Each Show method opens the panel and
 * window and then adds one banner type; hiding closes the panel again.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class InGameBannersController : WindowBase
{


	public static InGameBannersController instance;
	public GameObject panel;
	public bool used;
	
	private void Awake()
	{
		instance = this;
	}

	public void ShowBuyStepsBanner()
	{
		// Only the buy-steps banner sets this flag; nothing here resets it.
		used = true;
		panel.SetActive(true);
		OnShowWindow();
		AddBanner(typeof(BuyTime_Banner));


	}
	
	public void ShowQuestBanner()
	{
		panel.SetActive(true);
		OnShowWindow();
		AddBanner(typeof(QuestInfo_Banner));
	}
	
	

	public override void OnHideWindow()
	{
		base.OnHideWindow();
		panel.SetActive(false);
	}

}
