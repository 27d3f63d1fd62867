/*
 * Shows a popup for one ZombieData. ShowWindow stores it in lastData, plays the panel and
 * background animations and calls UpdateUI, which fills the mesh, the translated name and
 * description and the stat labels. HideWindow plays the closing animation, and the window is
 * deactivated in the background tween's completion callback; canClose stops a second hide from
 * starting while one runs.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ZombieInfoWindowController : MonoBehaviour {
			public static ZombieInfoWindowController instance;

			public GameObject window;

			public Image icon;

			public Text zombieNameLabel;

			public Text
				zombieDescriptionLabel,
				zombieAttackTypeText;

			public ZombieData lastData;

			public bool canClose;

			public GameObject windowContent;

			public Image backgroundImage;
			public Color activeColor;

			public MeshFilter filter;

			public ZombieDataLabels labels;

			void Awake(){
					instance = this;
			}

			public void ShowWindow(ZombieData data){
					
					AudioManager.instance.PlaySound ("window");
					lastData = data;

					canClose = true;

					RectTransform conTrans = windowContent.GetComponent<RectTransform> ();
					// DOKill(true) completes any running punch so the content starts from its
					// final scale, and then it is recentered horizontally.
					conTrans.DOKill (true);
					conTrans.anchoredPosition = new Vector2 (0, conTrans.anchoredPosition.y);

					// The negative punch briefly shrinks the content by 0.3 and springs back
					// within 0.15 s.
					conTrans.DOPunchScale (-Vector3.one * 0.3f, 0.15f, 2, 0.3f);

					backgroundImage.DOKill ();
					backgroundImage.color = Color.clear;
					backgroundImage.DOColor (activeColor, 0.4f);
					window.SetActive (true);

					// lastData must already be set here, because UpdateUI reads it without checks.
					UpdateUI ();

			}

			public void UpdateUI(){

				filter.sharedMesh = lastData.mesh;

				zombieNameLabel.text = I2.Loc.LocalizationManager.GetTranslation (lastData.keyName);
				zombieDescriptionLabel.text = I2.Loc.LocalizationManager.GetTranslation (lastData.descriptionKey);

				// An attackDistance of 1 or less picks the "ataque_cuerpo" key; anything larger,
				// such as 1.5, picks "ataque_distancia".
				zombieAttackTypeText.text = (lastData.attackDistance <= 1) ? I2.Loc.LocalizationManager.GetTranslation ("ataque_cuerpo") : I2.Loc.LocalizationManager.GetTranslation ("ataque_distancia");

				labels.attack.text = lastData.attackForce.ToString ();
				// The unit suffixes are added as literal text after the number's ToString output.
				labels.atkRate.text = lastData.attackSpeed.ToString () + "s";
				labels.alcance.text = lastData.attackDistance.ToString ();
				labels.movSpeed.text = lastData.moveSpeed.ToString () + " m/s";
				 
			}

			public void HideWindow(){
					
					if (canClose) {

					canClose = false;

					RectTransform conTrans = windowContent.GetComponent<RectTransform> ();

					conTrans.DOPunchScale (Vector3.one * 0.2f, 0.2f, 2, 0.3f);

					// The window stays active until this 0.2 s fade completes.
					backgroundImage.DOColor (Color.clear, 0.2f).OnComplete (OnFinishCloseAnimation);

					AudioManager.instance.PlaySound ("close");
							
					}

			}

			public void OnFinishCloseAnimation(){
					window.SetActive (false);
			}
						
}

[System.Serializable]
public class ZombieDataLabels{
		public Text attack, 
					alcance, 
					atkRate, 
					movSpeed;
}
