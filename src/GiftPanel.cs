/*
 * Runs the gift reward screen that GameOver opens. AnimateAmount hides the game-over view, mutes
 * game sounds, resets the box, and picks the coin amount from tables indexed by the number of
 * gifts claimed. Tapping the box opens it and pays those coins once, and a "giftdouble" rewarded
 * video pays the same amount again. ResumeBtn_OnClick unmutes and restores the game-over view.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class GiftPanel : MonoBehaviour
{
    public GameObject mainGameOver;
    /// <summary>
    /// Paired lower and upper bounds for each gift number. Integer Random.Range excludes the upper
    /// bound, so the first gift gives 100 to 119 and the third always gives 89.
    /// </summary>
    int[] lowerAmounts = { 100, 100, 89, 50, 90, 50, 80, 70 };
    int[] upperAmounts = { 120, 120, 90, 70, 110, 70, 100, 120 };
    public TextMeshProUGUI text;
    public GiftBox giftBox;
    public GameObject resumeBtn;
    public GameObject doubleBtn;

    /// <summary>
    /// Amount chosen by AnimateAmount, paid by the tap and again by the double reward.
    /// </summary>
    private int prevAmount = 0;
    /// <summary>
    /// Guards TouchArea_OnClick so repeated taps pay out only once per gift.
    /// </summary>
    private bool opened = false;

    // Use this for initialization
    void Start()
    {
        PluginInterface.UnityAdsInstance.OnVideoWatched += VideoWatched;
    }

    private void VideoWatched(string placement)
    {
        if (placement.Equals("giftdouble"))
        {
            doubleBtn.SetActive(false);

            SaveData.Coins += prevAmount;
            text.text = "You Earned " + prevAmount + " Coins(x2)";
            SaveData.SaveCoins();
        }
    }

    public void TouchArea_OnClick()
    {
        if (!opened)
        {
            opened = true;
            giftBox.Open(prevAmount);
            StartCoroutine(ShowContinue());
            SaveData.Coins += prevAmount;
            SaveData.SaveCoins();
            AudioManager.Instance.PlaySound(AudioManager.Instance.openGiftSound, true, 1);
            AudioManager.Instance.PlaySound(AudioManager.Instance.openGiftCoinSound, true, 1);
        }
    }

    public void DoubleClick()
    {
        PluginInterface.UnityAdsInstance.ShowVideo("giftdouble");
    }

    public void ResumeBtn_OnClick()
    {
        AudioManager.Instance.UnMuteAllGameSounds();
        gameObject.SetActive(false);
        mainGameOver.SetActive(true);
    }

    public int AnimateAmount()
    {
        AudioManager.Instance.MuteAllGameSounds();
        opened = false;
        mainGameOver.SetActive(false);
        text.gameObject.SetActive(false);
        resumeBtn.SetActive(false);
        doubleBtn.SetActive(false);
        giftBox.ResetStuff();
        SaveData.GiftCount++;
        int lower = 0;
        int upper = 0;
        // GiftCount is incremented first, so gift 1 uses index 0. From the eighth gift on, the
        // last pair applies, giving 70 to 119.
        if (SaveData.GiftCount >= lowerAmounts.Length)
        {
            lower = lowerAmounts[lowerAmounts.Length - 1];
            upper = upperAmounts[lowerAmounts.Length - 1];
        }
        else
        {
            lower = lowerAmounts[SaveData.GiftCount - 1];
            upper = upperAmounts[SaveData.GiftCount - 1];
        }
        int coins = Random.Range(lower, upper);

        text.text = "You Earned " + coins + " Coins";
        prevAmount = coins;

        PluginInterface.GoogleAnalyticsInstance.LogPageView("Gift Screen");

        return coins;
    }

    IEnumerator ShowContinue()
    {
        // The text, resume and double buttons appear half a second after the box opens.
        yield return new WaitForSeconds(0.5f);

        text.gameObject.SetActive(true);
        resumeBtn.SetActive(true);
        doubleBtn.SetActive(true);
    }

}
