/*
 * Shows a rating prompt with a randomly chosen line of text. Rate marks the prompt as shown and
 * opens the store page. Later and Close instead push WhenToShowRateUs back by 30. All three set
 * GameManager.StartSequenceNext and fade the panel out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class RateUs : MonoBehaviour
{
    [SerializeField] private Text rateUsText;

    public void Rate()
    {
        MainValues.mainValues.WasShownRateUs = true;
        Application.OpenURL("market://details?id=com.example.game");
        GameManager.StartSequenceNext = true;
        GetComponent<Fade>().SetActiveState(false);
    }

    private void OnEnable()
    {
        // The integer Range excludes 4 and gives 0 to 3. Both 0 and 1 keep the first text, so it
        // shows about half the time.
        int i = UnityEngine.Random.Range(0, 4);
        rateUsText.text = "你喜欢这个游戏吗?";
        if (i == 1)
        {
            rateUsText.text = "你喜欢这个游戏吗?";
        }

        if (i == 2)
        {
            rateUsText.text = "为游戏打分?";
        }
        if (i == 3)
        {
            rateUsText.text = "玩得开心吗?";
        }
    }

    public void Later()
    {
        // Later and Close do exactly the same thing.
        MainValues.mainValues.WhenToShowRateUs += 30;
        GameManager.StartSequenceNext = true;
        GetComponent<Fade>().SetActiveState(false);
    }

    public void Close()
    {
        MainValues.mainValues.WhenToShowRateUs += 30;
        GameManager.StartSequenceNext = true;
        GetComponent<Fade>().SetActiveState(false);
    }
}
