/*
 * Shows one quest entry with the required count as "x" plus questAmount and the zombie's icon, and
 * opens the zombie info window for it when clicked.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZombieQuestUIItem : MonoBehaviour {

	public LevelEditorZombie data;

	public Text zombieAmountTxt;
	public Image zombieIcon;
	public Image background;


	public void Initialize(LevelEditorZombie zData){

		data = zData;

		zombieAmountTxt.text = "x" + zData.questAmount.ToString();

		// Without an icon the item keeps whatever sprite it already has.
		if (zData.data.icon != null) {
			zombieIcon.sprite = zData.data.icon;
		}

	}

	public void OnClickIcon(){

		ZombieInfoWindowController.instance.ShowWindow (data.data);

	}

}
