/*
 * Plays the gift-opening effect. Open swaps the closed box for the explode effect, restarts the
 * "Open" animation, and fires pooled coin rigidbodies up from the box. Update hides the effect
 * once the animation has played through, and ResetStuff returns to the closed state before the
 * next gift.
 */
using UnityEngine;
using System.Collections.Generic;

public class GiftBox : MonoBehaviour
{
    public GameObject box;
    public GameObject boxExplode;
    public Animator boxAnimator;
    public GameObject coinPrefab;
    /// <summary>
    /// Pool of coin objects. It grows to the largest amount requested, and its entries are reused,
    /// never destroyed here.
    /// </summary>
    public List<GameObject> coins = new List<GameObject>(0);

    // Use this for initialization
    void Start()
    {
        boxExplode.SetActive(false);

    }

    public void ResetStuff()
    {
        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].SetActive(false);
        }
        box.SetActive(true);
        boxExplode.SetActive(false);
    }

    public void Open(int coins)
    {
        SpawnCoins(coins);
    }

    private void SpawnCoins(int amount)
    {
        boxExplode.SetActive(true);
        boxAnimator.Play("Open", 0, 0f);
        box.SetActive(false);
        for (int i = 0; i < coins.Count; i++)
        {
            coins[i].SetActive(false);
        }
        // Only the shortfall is instantiated: with 5 pooled coins and amount 8, three new coins
        // are added as children of this box.
        for (int i = coins.Count; i < amount; i++)
        {
            coins.Add(GameObject.Instantiate(coinPrefab));
            coins[i].transform.parent = transform;
        }

        // Each coin starts 1 unit above the box with a random sideways force of up to ±500 on x
        // and z, a fixed upward force of 650, and random torque. The prefab must carry a
        // Rigidbody.
        for (int i = 0; i < amount; i++)
        {
            coins[i].SetActive(true);
            coins[i].transform.localPosition = new Vector3(0, 1f,0);
            float range = 500f;
            coins[i].GetComponent<Rigidbody>().AddForce(Random.Range(-range, range), range * 1.3f, Random.Range(-range, range));
            coins[i].GetComponent<Rigidbody>().AddTorque(new Vector3(Random.Range(-range, range), Random.Range(-range,range), Random.Range(-range,range)));
        }
    }
    // Update is called once per frame
    void Update()
    {
        // normalizedTime reaches 1 once the "Open" state has played through one time.
        if (boxAnimator.GetCurrentAnimatorStateInfo(0).IsName("Open"))
        {
            if (boxAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime >= 1)
            {
                boxExplode.SetActive(false);
            }
        }

    }
}
