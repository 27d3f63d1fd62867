/*
 * Draws the end-of-level circle centred on the player's screen position. ZoomInRoutine shrinks it
 * from full size to saveMeScale and freezes time. If a save-me is wanted and an ad is ready, it
 * hands over to GameManager; otherwise it closes the circle to zero and finishes the level.
 * ZoomOut instead reopens it and resumes the timer, player and zombies. Every zoom counts unscaled
 * time, so it still plays while timeScale is 0.
 */
using System.Collections;
using UnityEngine;

public class FinishCircleController : MonoBehaviour
{
    public static FinishCircleController instance;

    //Circle closing over the player when the level ends out of time
    public RectTransform circle;

    public float zoomDuration = 1f;

    //Size the circle keeps while the player decides to be saved
    public float saveMeScale = 0.3f;

    void Awake()
    {
        instance = this;
    }

    public IEnumerator ZoomInRoutine(bool saveMe)
    {
        circle.gameObject.SetActive(true);

        yield return Zoom(CrossyController.instance.mTrans, 1, saveMeScale);

        Time.timeScale = 0;

        if (saveMe && AdsManager.instance.IsAdReady())
        {
            GameManager.instance.OnFinishWithSaveMe();
        }
        else
        {
            FinishZoomInToTarget(CrossyController.instance.mTrans);
        }
    }

    public void FinishZoomInToTarget(Transform target)
    {
        StartCoroutine(FinishZoomInRoutine(target));
    }

    private IEnumerator FinishZoomInRoutine(Transform target)
    {
        // Starting from the current scale lets the close pick up where the save-me pause left it,
        // for example going from 0.3 to 0.
        yield return Zoom(target, circle.localScale.x, 0);

        Time.timeScale = 1;
        GameManager.instance.OnFinishWithoutSaveMe();
    }

    public void ZoomOut()
    {
        Time.timeScale = 1;
        StartCoroutine(ZoomOutRoutine());

        TimeManager.instance.OnReadyToPlay();
        CrossyController.instance.OnResumeGame();
        ZombiesManager.instance.OnResumeGame();
    }

    private IEnumerator ZoomOutRoutine()
    {
        yield return Zoom(CrossyController.instance.mTrans, circle.localScale.x, 1);
        circle.gameObject.SetActive(false);
    }

    private IEnumerator Zoom(Transform target, float from, float to)
    {
        for (float timer = 0; timer < zoomDuration; timer += Time.unscaledDeltaTime)
        {
            // The target's world position is mapped through the main camera's viewport into the UI
            // camera's world space, so the circle stays on the target even if it moves.
            circle.position = UIController.instance.uiCamera.ViewportToWorldPoint(Camera.main.WorldToViewportPoint(target.position));
            circle.localScale = Vector3.one * Mathf.Lerp(from, to, timer / zoomDuration);
            yield return null;
        }
        // The loop can stop before reaching t = 1, so the exact final scale is set here.
        circle.localScale = Vector3.one * to;
    }
}
