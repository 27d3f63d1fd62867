/*
 * Shows and hides a waiting popup whose text is localized for either a video wait or an in-app
 * purchase wait. Showing fades the background from clear to activeColor. Hiding punches the text,
 * fades the background to clear and deactivates the window once that fade completes.
 */
using UnityEngine;
using UnityEngine.UI;
using I2.Loc;
using DG.Tweening;

public class WaitingGeneralWindowController : MonoBehaviour
{

	public enum WaitType
	{
		VIDEO,
		IAP
	};

	public static WaitingGeneralWindowController instance;

	public GameObject window;

	public Color activeColor;

	public Image backgroundImage;

	public GameObject text;

	void Awake()
	{
		instance = this;
	}

	public void ShowWindow (WaitType wt)
	{
		// Resets the text's x position to 0 on every show and keeps its y.
		text.GetComponent<RectTransform>().anchoredPosition = new Vector2(0,text.GetComponent<RectTransform>().anchoredPosition.y);
		if (wt == WaitType.IAP) text.GetComponent<Localize>().SetTerm("esperando_iap");
		else text.GetComponent<Localize>().SetTerm("esperando_video");

		backgroundImage.color = Color.clear;
		backgroundImage.DOColor(activeColor, 0.2f);
		window.SetActive(true);
	}

	public void HideWindow()
	{
		text.GetComponent<RectTransform>().DOPunchScale(Vector3.one*0.2f,0.2f,2,0.3f);
		backgroundImage.DOColor(Color.clear, 0.1f).OnComplete(OnFinishCloseAnimation);
	}

	public void OnFinishCloseAnimation()
	{
		window.SetActive(false);
	}
}
