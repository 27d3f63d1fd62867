/*
 * Shows and hides a player info window with scale punches and a background fade, filling its
 * labels with life and speed from PlayerProperties. ShowWindow enables closing, HideWindow acts
 * once per show, and the window is deactivated only when the fade-out completes.
 */
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;

public class PlayerInfoWindowController : MonoBehaviour {

	public static PlayerInfoWindowController instance;

	public GameObject window;
	public Image backgroundImage;
	public Color activeColor;

	public Text playerNameLabel;
	public GameObject windowContent;

	public PlayerDataLabels labels;

	/// <summary>
	/// Set by ShowWindow and cleared by HideWindow, so repeated close clicks don't restart the
	/// close animation.
	/// </summary>
	bool canClose;

	void Awake ()
	{
		// No duplicate check: the last instance to wake is the one referenced.
		instance = this;
	}

	public void ShowWindow ()
	{
		AudioManager.instance.PlaySound ("window");
		canClose = true;

		// DOKill(true) completes any running tween before the position reset and the new punch.
		windowContent.GetComponent<RectTransform> ().DOKill (true);
		windowContent.GetComponent<RectTransform> ().anchoredPosition = new Vector2 (0, windowContent.GetComponent<RectTransform> ().anchoredPosition.y);
		windowContent.GetComponent<RectTransform> ().DOPunchScale (-Vector3.one*0.3f , 0.15f, 2, 0.3f);

		backgroundImage.DOKill ();
		// The background starts transparent and fades to activeColor over 0.4 s.
		backgroundImage.color = Color.clear;
		backgroundImage.DOColor (activeColor, 0.4f);
		window.SetActive (true);

		UpdateUI ();
	}

	public void UpdateUI () 
	{
		// Update all labels
		labels.life.text = PlayerProperties.instance.totalLife.ToString ();
		labels.velocity.text = PlayerProperties.instance.moveSpeed.ToString () + " m/s";

	}

	public void HideWindow ()
	{
		if (canClose) {
			canClose = false;
			windowContent.GetComponent<RectTransform> ().DOPunchScale (Vector3.one * 0.2f, 0.2f, 2, 0.3f);
			backgroundImage.DOColor (Color.clear, 0.2f).OnComplete (OnFinishCloseAnimation);
			AudioManager.instance.PlaySound ("close");
		}
	}

	public void OnFinishCloseAnimation ()
	{
		window.SetActive (false);
	}
}

[System.Serializable]
public class PlayerDataLabels {

	public Text velocity;
	public Text life;

}
