/*
 * Drives the tutorial message panel for one TutorialAction at a time. Initialize binds the action,
 * anchors the panel and clears both flags, so it must run before each message. ShowMessage runs as
 * a coroutine that slides the panel in or out and fades the background. WriteMessage reveals the
 * localized text word by word and stops once isReady is true, either at the end of the text or
 * after ForceReady has written the full text at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.UI;
using DG.Tweening;

public class TutorialMessageBehaviour : MonoBehaviour
{
	public GameObject message_widget;

	public GameObject fade_background;

	public Text messageDescription;
	public Text touchToContinueTxt;

	public TutorialAction currentAction;

	public bool isReady;
	public bool isEnabled;

	public GameObject nextIcon;
	public GameObject bottomIcon;
	public GameObject topIcon;
	public AnimationCurve iconAppearAnimationCurve;
	public AnimationCurve iconDisappearAnimationCurve;

	public void Initialize(TutorialAction ta)
	{
		isReady = false;
		currentAction = ta;
		UpdateAnchor();
		isEnabled = false;
	}

	/// <summary>
	/// Bottom anchoring stretches the widget along the bottom edge and any other anchor uses the
	/// top edge; ShowMessage's offsets depend on this, so a bottom message slides from y -500 to
	/// 220.
	/// </summary>
	public void UpdateAnchor()
	{
		RectTransform rt = message_widget.GetComponent<RectTransform>();
		if (currentAction.messageData.anchor == MessageAnchor.Bottom)
		{
			rt.anchorMin = new Vector2(0, 0);
			rt.anchorMax = new Vector2(1, 0);
		}
		else
		{
			rt.anchorMin = new Vector2(0, 1);
			rt.anchorMax = new Vector2(1, 1);
		}
	}

	public IEnumerator ShowMessage(bool show)
	{
		message_widget.GetComponent<RectTransform>().DOKill();
		yield return new WaitForSeconds(currentAction.messageData.delay);
		// After the delay, a show request is dropped if the action has stopped working, so a stale
		// message never appears.
		if (show && currentAction.actionState != TutorialActionState.WORKING)
			yield break;

		isEnabled = true;

		Vector2 fromPos = currentAction.messageData.anchor == MessageAnchor.Bottom ? new Vector2(0, -500) : new Vector2(0, 500);
		Vector2 toPos = currentAction.messageData.anchor == MessageAnchor.Bottom ? new Vector2(0, 220) : new Vector2(0, -220);

		// The fade also runs when the background is already visible, so hiding fades it back to 0
		// even if this action has fading off.
		if (currentAction.fadeData.fadeEnabled || fade_background.activeSelf)
		{
			if (show) fade_background.SetActive(true);
			fade_background.GetComponent<Image>().DOKill();
			fade_background.GetComponent<Image>().DOFade( show? currentAction.fadeData.fadeValue : 0 , currentAction.fadeData.fadeTime );	
		}

		if (show)
		{
			messageDescription.text = string.Empty;
			// The slide-in only plays when the widget is hidden; an already visible widget just
			// gets its text rewritten.
			if (!message_widget.activeSelf)
			{
				AudioManager.instance.PlaySound("popup_appear");
				message_widget.SetActive(true);
				message_widget.GetComponent<RectTransform>().anchoredPosition = fromPos;
				yield return message_widget.GetComponent<RectTransform>().DOAnchorPos(toPos, 0.25f).WaitForCompletion();

				GameObject icon = currentAction.messageData.anchor == MessageAnchor.Bottom? bottomIcon : topIcon;

				if (!icon.activeSelf)
				{
					icon.SetActive(true);
					icon.transform.localScale = Vector3.one * 0.5f;
					icon.transform.DOScale(Vector3.one, 0.15f).SetEase(iconAppearAnimationCurve);
				}
			}

			// Started as a nested coroutine, so ShowMessage waits here until the whole text has
			// been revealed.
			yield return StartCoroutine("WriteMessage");
			if (currentAction.actionType == TutorialActionType.CLOSE)
			{
				touchToContinueTxt.gameObject.SetActive(true);
				touchToContinueTxt.DOKill();
				Color col = touchToContinueTxt.color;
				col.a = 0;
				touchToContinueTxt.color = col;
				// For CLOSE actions, the prompt fades between alpha 0 and 0.75 in an endless loop
				// until the message is hidden.
				touchToContinueTxt.DOFade(0.75f, 1).SetLoops(-1, LoopType.Yoyo);
			}
		}
		else
		{
			if (currentAction.actionType == TutorialActionType.CLOSE)
			{
				touchToContinueTxt.DOKill();
				touchToContinueTxt.DOFade(0, 0.1f);
			}

			// Whichever icon is showing is hidden; if neither is active, the check on topIcon does
			// nothing.
			GameObject icon = bottomIcon.activeSelf ? bottomIcon : topIcon;

			if (icon.activeSelf)
			{
				icon.SetActive(false);
			}
			yield return message_widget.GetComponent<RectTransform>().DOAnchorPos(fromPos, 0.25f).WaitForCompletion();

			if (currentAction.actionType == TutorialActionType.CLOSE)
			{
				touchToContinueTxt.gameObject.SetActive(false);
			}
		}

		// The objects are deactivated only after the slide-out has finished.
		if (!show)
        {
            if (currentAction.fadeData.fadeEnabled || fade_background.activeSelf)
            {
                fade_background.SetActive(false);
            }
            message_widget.SetActive(false);
        }
	}

	public IEnumerator WriteMessage()
	{
		var writeMessage = I2.Loc.LocalizationManager.GetTranslation(currentAction.messageData.descriptionKey);
		string text = string.Empty;
		int index = 0;

		AudioSource audio = message_widget.GetComponent<AudioSource>();
		audio.Play();

		bool waitForClose = false;
		// A missing translation falls back to fixed text, so the loop always has something to
		// show.
		if (string.IsNullOrEmpty(writeMessage)) writeMessage = "Message not found";
		// Each pass adds the characters up to the next space, then waits 0.1 s; "Hi there" shows
		// "Hi", then "Hi there".
		while (!isReady)
		{
			string appendText = string.Empty;
			for (int i = index; i < writeMessage.Length; i++)
			{
				index = i;

				// Inside a yellow color tag, spaces do not split the text, so the highlighted
				// phrase and its markup appear in one pass. The break comes right after
				// "</color>", and the next pass starts there.
				if (waitForClose && index >= 8)
				{
					string closeTag = writeMessage.Substring(index-8, 8);
					if(closeTag.Equals("</color>"))
					{
						waitForClose = false;
						break;
					}
				}
				else if (!waitForClose && writeMessage.Length >= index+1+14) {
					string openTag = writeMessage.Substring(index, 14);
					if(openTag.Equals("<color=yellow>"))
					{
						waitForClose = true;
					}
				}

				if(!waitForClose && !string.IsNullOrEmpty(appendText))
				{
					if(writeMessage[i].ToString() == " ")
					{
						break;
					}
				}
				appendText += writeMessage[i];
			}

			text += appendText;
			messageDescription.text = text;

			yield return new WaitForSeconds(0.1f);

			// index holds the last character visited, so reaching the final character ends the
			// loop.
			if (index >= writeMessage.Length - 1)
			{
				isReady = true;
			}
		}

		audio.Stop();

		yield break;
	}

	public void ForceReady()
	{
		isReady = true;
		// The running WriteMessage sees isReady after its current wait and exits without writing
		// partial text over this.
		messageDescription.text = I2.Loc.LocalizationManager.GetTranslation(currentAction.messageData.descriptionKey);
        AudioSource audio = message_widget.GetComponent<AudioSource>();
		audio.Stop();
    }
}
