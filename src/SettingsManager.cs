/*
 * Keeps the sound, music and shadow toggles and the English or Spanish language choice, saving
 * each in PlayerPrefs and showing it in the audio sources, the main light and the settings
 * window's labels and banner colors. Each bool property's setter does all of that work. Start and
 * UpdateData load saved values by assigning them, the click handlers invert them, and
 * OnChangeLanguage reassigns them unchanged so the labels are translated again. Show and Hide
 * slide the window in and out with DOTween. canClose holds Hide back until the show tween has
 * finished, and Hide deactivates the window later through Invoke, which Show can cancel.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class SettingsManager : MonoBehaviour {

	
		/// <summary>
		/// Assigned in Awake, so it is null until this component has awoken.
		/// </summary>
		public static SettingsManager instance;

		public GameObject window;

		public Text gplayLoginTxt;
		public Text soundTxt, musicTxt, shadowsTxt;

		bool _gplayEnabled;
		/// <summary>
		/// The backing fields start true; Start replaces them from PlayerPrefs, where a missing key
		/// counts as enabled.
		/// </summary>
		bool _soundEnabled = true;
		bool _musicEnabled = true;
		bool _shadowsEnabled = true;

		public string 
		rateURL, rateURL_ios, moregamesURL, moregamesURL_ios, privacyURL;

		public Sprite normalButton, pressedButton;

		public RectTransform[] banners;
		public Image backgroundImage;

		public CanvasGroup spanishButton, englishButton;

		public Light mainLight;
		public Color activeColor;
		public Color enabledColor, disabledColor, disabledButtonColor;
		public Image soundBannerSprite, musicBannerSprite, shadowBannerSprite;

		public bool canClose;

		public AudioSource[] otherSources;

		public bool soundEnabled{
				get{ return _soundEnabled;}
				set{ 
					_soundEnabled = value;
					AudioManager.instance.source.mute = (_soundEnabled) ? false : true;

					soundTxt.text = (_soundEnabled) ? I2.Loc.LocalizationManager.GetTranslation ("si") :  I2.Loc.LocalizationManager.GetTranslation ("no");

					// Killing the banner's running color tween first stops an older fade from
					// finishing last with the wrong color after a quick double toggle.
					DOTween.Kill (soundBannerSprite);
					soundBannerSprite.DOColor ((_soundEnabled) ? enabledColor : disabledColor, 0.2f);

					PlayerPrefs.SetInt ("sound", (_soundEnabled) ? 1 : 0);
				}	
		}

		public bool musicEnabled{
				get{ return _musicEnabled;}
				set{ 
					_musicEnabled = value;
					MusicManager.instance.source.mute = (_musicEnabled) ? false : true;

					// These sources copy the music source's mute state, so they follow the music
					// toggle rather than the sound toggle.
					foreach (AudioSource source in otherSources) {
							source.mute = MusicManager.instance.source.mute;

					}

					musicTxt.text = (_musicEnabled) ? I2.Loc.LocalizationManager.GetTranslation ("si") :  I2.Loc.LocalizationManager.GetTranslation ("no");

					DOTween.Kill (musicBannerSprite);
					musicBannerSprite.DOColor ((musicEnabled) ? enabledColor : disabledColor, 0.2f);

					PlayerPrefs.SetInt ("music", (_musicEnabled) ? 1 : 0);
				}	
		}

		public bool shadowsEnabled{
				get{ return _shadowsEnabled;}
				set{ 
					_shadowsEnabled = value;
					// Turning shadows on always sets Hard shadows, whatever the light's shadow
					// mode was in the scene.
					mainLight.shadows = (_shadowsEnabled) ? LightShadows.Hard : LightShadows.None;

					shadowsTxt.text = (_shadowsEnabled) ? I2.Loc.LocalizationManager.GetTranslation ("si") :  I2.Loc.LocalizationManager.GetTranslation ("no");

					DOTween.Kill (shadowBannerSprite);
					shadowBannerSprite.DOColor ((_shadowsEnabled) ? enabledColor : disabledColor, 0.2f);

					PlayerPrefs.SetInt ("shadows", (_shadowsEnabled) ? 1 : 0);
				}	
		}

		public void OnPause(){
		}

		public void OnBackFromPause(){
				// Reads PlayerPrefs again and runs every setter, so audio, light and labels match
				// the stored values.
				UpdateData ();
		}

		public bool gplayEnabled {
				get{ return _gplayEnabled;}
				set{ 

				}
		}

		void Awake(){
				instance = this;
		}

		void Start(){

				// A missing "idioma" key defaults to English, and any stored value other than
				// "English" selects Spanish; the inactive language button is dimmed to 0.4 alpha.
				if(PlayerPrefs.GetString("idioma","English") == "English"){
						I2.Loc.LocalizationManager.CurrentLanguage = "English";

					englishButton.alpha = 1f;
					spanishButton.alpha = 0.4f;

				}else {
						I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";

					englishButton.alpha = 0.4f;
					spanishButton.alpha = 1f;
				}

				// Runs after the language is set, so the setters fetch their labels in the chosen
				// language.
				UpdateData ();

		}

		void UpdateData(){
				soundEnabled = (PlayerPrefs.GetInt ("sound", 1) == 0) ? false : true;
				musicEnabled = (PlayerPrefs.GetInt ("music", 1) == 0) ? false : true;
				shadowsEnabled = (PlayerPrefs.GetInt ("shadows", 1) == 0) ? false : true;
		}

		public void ClickSound(){
				soundEnabled = !soundEnabled;
		}

		public void ClickMusic(){
				musicEnabled = !musicEnabled;
		}

		public void ClickGplay(){
		}

		public void ClickRate(){
				// Only the iPhone player uses the _ios URLs; every other platform, the editor
				// included, opens the default ones.
				Application.OpenURL ((Application.platform == RuntimePlatform.IPhonePlayer) ? rateURL_ios : rateURL);
		}

		public void ClickMoreGames(){
				Application.OpenURL ((Application.platform == RuntimePlatform.IPhonePlayer) ? moregamesURL_ios : moregamesURL);
		}

		public void ClickShadows(){
				shadowsEnabled = !shadowsEnabled;
		}
	
		public void ClickPrivacy(){
				Application.OpenURL (privacyURL);

		}

		public void ClickSpanish(){
				I2.Loc.LocalizationManager.CurrentLanguage = "Spanish";
				// Stores the name read back from LocalizationManager, the same string Start
				// compares with "English".
				PlayerPrefs.SetString("idioma", I2.Loc.LocalizationManager.CurrentLanguage);
				OnChangeLanguage ();

				englishButton.alpha = 0.4f;
				spanishButton.alpha = 1f;


				// During the tutorial only the labels and buttons change; otherwise the world type
				// is set to BASE and a scene is loaded through SceneLoader.
				if (TutorialController.instance.tutorial_enabled) {
					return;
				}

				GameManager.instance.worldType = WorldType.BASE;

				SceneLoader.instance.LoadScene (1, 1, 0);
		}

		public void ClickEnglish(){
				I2.Loc.LocalizationManager.CurrentLanguage = "English";
				PlayerPrefs.SetString("idioma", I2.Loc.LocalizationManager.CurrentLanguage);
				OnChangeLanguage ();

				englishButton.alpha = 1f;
				spanishButton.alpha = 0.4f;


				if (TutorialController.instance.tutorial_enabled) {
					return;
				}

				GameManager.instance.worldType = WorldType.BASE;

				SceneLoader.instance.LoadScene (1, 1, 0);
		}

		public void OnChangeLanguage(){
				// Each setter fetches its translation again, so assigning the current values
				// relabels the window in the new language; the PlayerPrefs writes repeat with
				// unchanged values.
				soundEnabled = soundEnabled;
				musicEnabled = musicEnabled;
				shadowsEnabled = shadowsEnabled;
				gplayEnabled = gplayEnabled;
		}

		public void Show(){
				AudioManager.instance.PlaySound ("window");
				// Cancels a FinishHide still pending from an earlier Hide, which would otherwise
				// deactivate the window right after it reopens.
				CancelInvoke ("FinishHide");
				window.SetActive (true);

				float delay = 0f;

				foreach (RectTransform r in banners) {
						r.DOKill ();
						// Each banner is first placed one screen width plus 100 px to the left and
						// then slides to x = 0, each starting 0.06 s after the one before; with 5
						// banners the last starts at 0.24 s and arrives at 0.44 s.
						r.anchoredPosition = new Vector2 (-Screen.width - 100, r.anchoredPosition.y);
				}

				foreach (RectTransform r in banners) {
						r.DOAnchorPosX (0, 0.2f).SetDelay(delay);
					delay += 0.06f;
				}

			backgroundImage.DOKill ();
			backgroundImage.color = Color.clear;
			// OnFinishShow sets canClose only when this 0.4 s fade completes, so Hide is ignored
			// while the window opens.
			backgroundImage.DOColor (activeColor, 0.4f).OnComplete(OnFinishShow);
		}

		public RectTransform ShowTutorialOptions(){
			// Slides only banners[4] in from the left, without the background fade or canClose,
			// and returns its transform to the caller.
			banners [4].anchoredPosition = new Vector2 (-Screen.width - 100, banners [4].anchoredPosition.y);
			banners[4].DOAnchorPosX(0, 0.2f);
			return banners [4];
		}

		public void OnFinishShow(){
				canClose = true;
		}

		public void Hide(){

				// Clearing canClose right away also makes repeated Hide calls do nothing until the
				// window is shown again.
				if (!canClose) {
						return;
				}

				canClose = false;

				float delay = 0;

				// Banners leave to the right in reverse order, each 0.06 s later; with 5 banners
				// the last ends at 0.24 + 0.2 = 0.44 s, while delay grows to 0.3, so the
				// background fade and FinishHide end at 0.5 s.
				for (int i = banners.Length - 1; i >= 0; i--) {

						banners [i].DOAnchorPosX (Screen.width + 100, 0.2f).SetDelay (delay);
						delay += 0.06f;
				}

			backgroundImage.DOColor (Color.clear, delay + 0.2f);
			Invoke ("FinishHide", delay + 0.2f);


				AudioManager.instance.PlaySound ("close");
		}

		public void FinishHide(){
				window.SetActive (false);
		}
}
