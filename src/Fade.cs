/*
 * Shows or hides its object by fading a CanvasGroup's alpha over fadeTime seconds of unscaled
 * time, so fades still run while Time.timeScale is zero; each call stops any fade in progress and
 * starts the new one from the current alpha.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Shows a panel and fades it in, or fades it out and then hides it, through its CanvasGroup.
/// </summary>
public class Fade : MonoBehaviour
{
    [SerializeField] private float fadeTime = 0.2f;

    public void SetActiveState(bool state)
    {
        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();
        if (canvasGroup == null)
        {
            canvasGroup = gameObject.AddComponent<CanvasGroup>();
        }
        StopAllCoroutines();
        if (state)
        {
            gameObject.SetActive(true);
            StartCoroutine(FadeTo(canvasGroup, 1f, true));
        }
        else if (gameObject.activeInHierarchy)
        {
            StartCoroutine(FadeTo(canvasGroup, 0f, false));
        }
        else
        {
            canvasGroup.alpha = 0f;
            gameObject.SetActive(false);
        }
    }

    private IEnumerator FadeTo(CanvasGroup canvasGroup, float alpha, bool active)
    {
        float start = canvasGroup.alpha;
        for (float time = 0f; time < fadeTime; time += Time.unscaledDeltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(start, alpha, time / fadeTime);
            yield return null;
        }
        canvasGroup.alpha = alpha;
        gameObject.SetActive(active);
    }
}
