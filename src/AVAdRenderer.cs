/*
 * Drives an ad slot: SetAdvert stores the house advert, Click passes the press to that advert, and
 * Close hides the object.
 */
using UnityEngine;
using UnityEngine.UI;
using Magic;

public class AVAdRenderer : MonoBehaviour
{
    public string defaultLocationAndroid;
    public string defaultLocationAmazon;
    public string defaultLocationWP8;
    public string defaultLocationW8;
    public string defaultLocationWeb;
    public string defaultLocationIos;
    public string slotName;
    public Texture Default;
    AVHouseAd advert;

    void Start()
    {
    }

    void OnEnable()
    {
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

    public void Click()
    {
        Debug.Log("Advert clicked");
        if (advert != null)
        {
            advert.AdvertPressed();
        }
        else
        {
            Debug.Log("open default Ad");
            // With no advert assigned, the click opens an Android market link built from
            // defaultLocationAndroid on every platform, even though the other platform fields
            // exist.
            Wand.OpenGmg("market://details?id=" + defaultLocationAndroid);
        }
    }
}
