/*
 * SetHearts shows floor(min(health, max)) hearts. It copies the prefab only while the pool is
 * short and never destroys copies, so extra hearts are just deactivated. Health 2.7 of max 5 shows
 * 2, and zero or negative health shows none.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The HUD's health: one active heart per whole health point.
/// </summary>
public class HeartHolder : MonoBehaviour
{
    public GameObject heartPrefab;
    List<GameObject> hearts = new List<GameObject>();

    public void SetHearts(float health, float max)
    {
        int shown = Mathf.Min(Mathf.FloorToInt(health), Mathf.FloorToInt(max));
        while (hearts.Count < shown)
        {
            GameObject heart = Instantiate(heartPrefab);
            heart.transform.SetParent(transform, false);
            hearts.Add(heart);
        }
        for (int i = 0; i < hearts.Count; i++)
        {
            hearts[i].SetActive(i < shown);
        }
    }
}
