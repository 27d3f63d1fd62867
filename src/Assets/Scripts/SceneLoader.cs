/*
 * Changes scenes, either at once or behind a fade. The faded load runs on unscaled time, so it
 * keeps going when timeScale is 0. Starting a new faded load stops any running one. The object
 * persists, which keeps the panel and coroutine alive across the load.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum SceneType
{
    BASE = 1
}

public class SceneLoader : MonoBehaviour
{
    public static SceneLoader instance;

    //Black panel over everything while the scene changes
    public CanvasGroup fadePanel;

    private void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void LoadScene(int index)
    {
        SceneManager.LoadScene(index);
    }

    public void LoadScene(int index, float fadeDuration, float delay)
    {
        StopAllCoroutines();
        StartCoroutine(LoadSceneRoutine(index, fadeDuration, delay));
    }

    private IEnumerator LoadSceneRoutine(int index, float fadeDuration, float delay)
    {
        yield return Fade(0, 1, fadeDuration);
        for (float timer = 0; timer < delay; timer += Time.unscaledDeltaTime)
        {
            yield return null;
        }
        SceneManager.LoadScene(index);
        // Waits one frame so the new scene is in place before the fade-out starts.
        yield return null;
        yield return Fade(1, 0, fadeDuration);
    }

    private IEnumerator Fade(float from, float to, float duration)
    {
        fadePanel.gameObject.SetActive(true);
        float timer = 0;
        while (timer < duration)
        {
            fadePanel.alpha = Mathf.Lerp(from, to, timer / duration);
            timer += Time.unscaledDeltaTime;
            yield return null;
        }
        fadePanel.alpha = to;
        // A zero duration skips the loop and sets the alpha at once. The panel stays active only
        // when it is left visible.
        fadePanel.gameObject.SetActive(to > 0);
    }
}
