/*
 * A window where the player picks one stat option, life or speed, and sees its name. Awake sets
 * the static instance, which MenuPlayerStatType reads for its sprites, so Awake must run before
 * any option's Initialize or Toggle. Start sets every option unselected, then toggles the first
 * on; each switch toggles the old option off and the new one on, so one option stays selected.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class PlayerStatsManager : BaseWindow
{
	public static PlayerStatsManager instance;

	public List<MenuPlayerStatType> statOptions;
	public MenuPlayerStatType selectedOption;

	public Sprite selectedOptionSprite, notSelectedOptionSprite;

	public Text statNameSelectedTxt;

	void Awake() {
		instance = this;
	}

	void Start () {
		Initialize ();
	}

	public void Initialize() {
		foreach (MenuPlayerStatType st in statOptions) {
			st.Initialize ();
		}
		// Needs at least one option; an empty list throws here.
		selectedOption = statOptions [0];
		selectedOption.Toggle ();
		statNameSelectedTxt.text = selectedOption.selectedKeyName;
	}

	public override void OnShowWindow () {
		base.OnShowWindow ();
		window.SetActive (true);
	}

	public override void OnShowWindowFinished () {
		base.OnShowWindowFinished ();
	}

	public override void OnHideWindow () {
		base.OnHideWindow ();
		// Hiding has no close animation and finishes at once.
		OnHideWindowFinished ();
	}

	public override void OnHideWindowFinished () {
		base.OnHideWindowFinished ();
		window.SetActive (false);
	}

	public MenuPlayerStatType GetStatOptionByType(PlayerStat t) {
		return statOptions.Find (wst => wst.type == t);
	}

	public void OnSelectLife() {
		OnToggleOption (PlayerStat.LIFE);
	}

	public void OnSelectSpeed() {
		OnToggleOption (PlayerStat.SPEED);
	}

	public void OnToggleOption(PlayerStat selectedType) {
		// Picking the type already selected does nothing, so it is never toggled off.
		if (selectedOption.type != selectedType) {
			selectedOption.Toggle ();
			// If no option has this type, Find returns null and the next Toggle throws.
			selectedOption = GetStatOptionByType (selectedType);
			selectedOption.Toggle ();

			statNameSelectedTxt.text = selectedOption.selectedKeyName;
		}
	}

}

[System.Serializable]
public class MenuPlayerStatType {

	public Image statOption;
	public PlayerStat type;

	public bool selected = false;

	public string selectedKeyDescription;
	public string selectedKeyName;

	public void Initialize() {
		statOption.sprite = PlayerStatsManager.instance.notSelectedOptionSprite;
		selected = false;
	}

	public void Toggle() {
		selected = !selected;
		if (selected) {
			statOption.sprite = PlayerStatsManager.instance.selectedOptionSprite;
			// Stops any running tween on the transform first, so quick toggles never leave two
			// scale tweens running; selected grows to 1.25 over 0.1s.
			DOTween.Kill (statOption.transform);
			statOption.transform.DOScale (Vector3.one * 1.25f, .1f);
		} else {
			statOption.sprite = PlayerStatsManager.instance.notSelectedOptionSprite;
			DOTween.Kill (statOption.transform);
			statOption.transform.DOScale (Vector3.one, .1f);
		}
	}

}
