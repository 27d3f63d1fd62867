/*
 * Shows one laboratory card for a ZombieData. Initialize sets the translated name, the icon and
 * the new-badge, then UpdateState switches between the unlocked and locked look by comparing the
 * player's level with the zombie's level. Clicking an unlocked card opens the info window and,
 * when the badge is showing, marks the zombie as seen through ZombiesManager.
 */
using UnityEngine;
using UnityEngine.UI;

public class ZombieUIItem : MonoBehaviour {

		public ZombieData data;

		public Text zombieNameTxt;
		public Image zombieIcon;
		public Image background;

		public Sprite lockedBackground;
		public Sprite unlockedBackground;

		public GameObject notification;

		public GameObject infoIcon;

		public Text repairPriceLabel;

		[Header("Info de no disponible")]
		public GameObject not_available_info;
		public Text requireLevelTxt;

		[Header("Info de disponible")]
		public GameObject available_info;
		

		public void Initialize(ZombieData zData){

				data = zData;

				zombieNameTxt.text = I2.Loc.LocalizationManager.GetTranslation (zData.keyName);

				if (zData.icon != null) {
					zombieIcon.sprite = zData.icon;

					// The player's record is matched by an id equal to the numeric zombie type;
					// with no record the badge stays hidden, and entries without an icon never
					// reach this lookup.
					PlayerZombie pz = PlayerProperties.instance.playerData.zombies.Find (z => z.id == (int)zData.type);

					notification.SetActive ((pz != null) ? pz.isNew : false);

				}

			UpdateState ();
		}

		public void UpdateState(){

				not_available_info.SetActive (false);
				// Unlocks at an equal level, so player level 3 unlocks a zombie of level 3.
				if (PlayerProperties.instance.playerData.level >= data.level) {


					infoIcon.SetActive (true);

						available_info.SetActive (true);

						zombieIcon.color = Color.white;
						background.color = MarketManager.instance.unlockedWeaponColorBackground;


				} else {

						zombieIcon.color = Color.black;

						available_info.SetActive (false);
						not_available_info.SetActive (true);

						infoIcon.SetActive (false);

						// Only the entry that NextZombieAvailable returns (compared by reference)
						// shows its "dia" level; later locked zombies show "???".
						if (data == ZombiesManager.instance.NextZombieAvailable ()) {
							requireLevelTxt.text = I2.Loc.LocalizationManager.GetTranslation ("dia") + " " + data.level;
						} else {
							requireLevelTxt.text = "???";
						}

					requireLevelTxt.transform.parent.gameObject.SetActive (true);

						background.color = MarketManager.instance.lockedWeaponColorBackground;


				}
		}

		public void OnClickIcon(){

				// Clicks on locked cards do nothing.
				if (PlayerProperties.instance.playerData.level >= data.level) {
						
						ZombieInfoWindowController.instance.ShowWindow (data);

						if (notification.activeSelf) {
								ZombiesManager.instance.OnZombieSeenInLaboratory (data);
								notification.SetActive (false);
						}

				}

		}

}
