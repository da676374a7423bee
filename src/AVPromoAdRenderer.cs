/*
 * Shows a promo advert for slotName only when SlotIsValid approves it, and hides the object
 * otherwise.
 */
using UnityEngine;

public class AVPromoAdRenderer : MonoBehaviour
{
    public bool languageSupport;
    public string slotName;
    public PlayerController jawz;
    public PlayerController gran;
    AVHouseAd advert;

    void Start()
    {
    }

    public void Show()
    {
        // Shown only when SlotIsValid passes this slot's advert.
        AVHouseAd houseAd = AVHouseAdInterface.GetAdvert(slotName);
        // A slot with no advert is hidden rather than shown empty.
        if (houseAd != null && SlotIsValid(houseAd))
        {
            SetAdvert(houseAd);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Only two package ids are filtered; any other adURL passes.
    /// </summary>
    private bool SlotIsValid(AVHouseAd advert)
    {
        if(advert.adURL == "com.torriro.smashymon")
        {
            // The ad is hidden if the app is installed, checked by package id and a second name,
            // or if the matching character is already unlocked in SaveData.
            if (PluginInterface.NativeInstance.IsAppInstalled("com.torriro.smashymon", "smshmon") || SaveData.CharacterUnlocked(jawz.unlockReferenceName))
                return false;
        }
        else if(advert.adURL == "com.torriro.angrygranupupjump")
        {
            if (PluginInterface.NativeInstance.IsAppInstalled("com.torriro.angrygranupupjump", "agjump") || SaveData.CharacterUnlocked(gran.unlockReferenceName))
                return false;
        }
        return true;
    }

    internal void SetAdvert(AVHouseAd advert)
    {
        Debug.Log("Setting image " + advert.image + " , " + advert.slotId);
        this.advert = advert;
        if (advert != null && advert.image != null)
        {
            return;
        }
    }


    public void Close()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Does nothing when no advert has been set.
    /// </summary>
    public void Click()
    {
        if (advert != null)
        {
            advert.AdvertPressed();
        }
        else
        {
        }
    }
}
