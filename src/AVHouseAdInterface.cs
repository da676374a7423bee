using System.Collections.Generic;
using UnityEngine;
using Magic;
using Newtonsoft.Json;

/// <summary>
/// House adverts from Resources/JSON/HouseAds.json, and the store link a package-id advert opens.
/// </summary>
public static class AVHouseAdInterface
{
    public static void OpenHouseAdUrl(string url, string slot)
    {
        Wand.OpenGmg("market://details?id=" + url);
    }

    /// <summary>
    /// The active advert for that slot, or null if there is none.
    /// </summary>
    public static AVHouseAd GetAdvert(string slotId)
    {
        TextAsset data = Resources.Load("JSON/HouseAds") as TextAsset;
        List<AVHouseAd> adverts = JsonConvert.DeserializeObject<List<AVHouseAd>>(data.text);
        return adverts.Find(ad => ad.active && ad.slotId == slotId);
    }
}
