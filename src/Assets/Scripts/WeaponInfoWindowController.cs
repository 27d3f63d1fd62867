/*
 * Shows a weapon's details in a popup. ShowWindow records the weapon, plays an opening animation
 * and fills every label through UpdateUI. HideWindow fades the background out and deactivates the
 * window when the fade completes. New weapons slide in with a banner and cannot be closed until
 * the banner arrives, while other weapons use the shop background color and a punch-scale effect.
 * canClose gates closing, so repeated HideWindow calls during the fade are ignored.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class WeaponInfoWindowController : MonoBehaviour
{
	public static WeaponInfoWindowController instance;

	public GameObject window;

	public Image backgroundImage;
	public Color activeColor;
	public Color shopBackgroundColor;
	public Image icon;
	public Image weaponTypeIcon;

	public Text weaponNameLabel;
	public Text weaponDescLabel;
	public Text weaponTypeText;

	public Sprite bodyType;
	public Sprite distanceType;

	public GameObject newBanner;

	public GameObject windowContent;

	public WeaponDataLabels labels;

	public MeshFilter mesh;

	/// <summary>
	/// Weapon shown last; UpdateUI reads only this field, so it must be set before UpdateUI runs.
	/// </summary>
	private WeaponData lastData;

	private bool canClose;

	void Awake()
	{
		instance = this;
	}

	private bool currentWindowIsNew;
	public void ShowWindow(WeaponData data, bool isNew = false)
	{
		AudioManager.instance.PlaySound("window");

		//EFECTO PARTICULAS CAMBIO DE EFECTO 
		MarketManager.instance.ChangeEffect(data.weaponID);
					

		currentWindowIsNew = isNew;

		canClose = true;
		lastData = data;

		icon.sprite = data.icon;
		newBanner.SetActive(isNew);

		Color targetColor = activeColor;
		if(isNew)
		{
			canClose = false;
			// The banner and the content both start one screen width to the left and slide to x 0
			// over 0.2 s, the banner after a 0.2 s delay.
			newBanner.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width, newBanner.GetComponent<RectTransform>().anchoredPosition.y);
			newBanner.GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f).SetDelay(0.2f).OnComplete(OnFinishShowNewBanner);

			windowContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(-Screen.width, windowContent.GetComponent<RectTransform>().anchoredPosition.y);
			windowContent.GetComponent<RectTransform>().DOAnchorPosX(0, 0.2f);
		}
		else
		{
			targetColor = shopBackgroundColor;
			windowContent.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, windowContent.GetComponent<RectTransform>().anchoredPosition.y);
			windowContent.GetComponent<RectTransform>().DOPunchScale(-Vector3.one*0.3f, 0.15f, 2, 0.3f);
		}

		backgroundImage.color = Color.clear;
		backgroundImage.DOColor(targetColor, 0.4f);

		UpdateUI();
		window.SetActive(true);
	}

	public void UpdateUI()
	{
		mesh.sharedMesh = lastData.weaponMesh;
		weaponTypeIcon.sprite = lastData.weaponType == WeaponType.Body ? bodyType : distanceType;
		weaponNameLabel.text = I2.Loc.LocalizationManager.GetTranslation(lastData.keyName);
		weaponTypeText.text = lastData.weaponType == WeaponType.Distance ? I2.Loc.LocalizationManager.GetTranslation("ataque_distancia") : I2.Loc.LocalizationManager.GetTranslation("ataque_cuerpo");
		weaponDescLabel.text = I2.Loc.LocalizationManager.GetTranslation(lastData.keyDesc);
		labels.attack.text = lastData.force.ToString();
		labels.defense.text = lastData.armor.ToString();
		labels.atkRate.text = lastData.attackRate.ToString() + "s";

		// Repair time is the weapon's rechargeTime minus the blacksmithTimes entry indexed by
		// rescueBlacksmithLevel, clamped at zero.
		int recoverSeconds = lastData.rechargeTime - GameManager.instance.blacksmithTimes[PlayerProperties.instance.playerData.levelData.rescueBlacksmithLevel];
		if(recoverSeconds < 0)
		{
			recoverSeconds = 0;
		}
		// Formatted as minutes and seconds; for example, 150 s becomes 2m 30s.
		int remainder = recoverSeconds % 60;
		labels.repairTime.text = (recoverSeconds / 60).ToString() + "m " + remainder.ToString() + "s";
		
		labels.usesAmount.text = lastData.useAmount.ToString();
		labels.distance.text = lastData.attackDistance.ToString();
	}

	public void OnFinishShowNewBanner()
	{
		canClose = true;
	}

	public void HideWindow()
	{
		if(canClose)
		{
			// Cleared at once so calls during the closing fade do nothing; ShowWindow sets it
			// again.
			canClose = false;
			windowContent.GetComponent<RectTransform>().DOPunchScale(Vector3.one*0.2f,0.2f,2,0.3f);
			backgroundImage.DOColor(Color.clear, 0.2f).OnComplete(OnFinishCloseAnimation);
			AudioManager.instance.PlaySound("close");
		}
	}

	public void OnFinishCloseAnimation()
	{
		window.SetActive(false);
	}
}

[System.Serializable]
public class WeaponDataLabels
{
	public Text attack;
	public Text defense;
	public Text distance;
	public Text atkRate;
	public Text repairTime;
	public Text usesAmount;
}
