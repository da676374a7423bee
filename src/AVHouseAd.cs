/*
 * Serializable data for one house advert, with placement, timing and image fields.
 */
using System;
using UnityEngine;
using Magic;

[Serializable]
public class AVHouseAd
{
    public bool HD;

    public bool active;
    public bool defaultAd;
    public int updateTime;
    public float x;
    public float y;
    public string slotId;
    public string adURL;
    public string imageURL;
    public Texture2D image;

    public void AdvertPressed()
    {
        if (adURL.StartsWith("http", true, System.Globalization.CultureInfo.CurrentCulture))
        {
            Wand.OpenGmg(adURL);
            return;
        }

        AVHouseAdInterface.OpenHouseAdUrl(adURL, slotId);
    }
}
