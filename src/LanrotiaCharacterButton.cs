/*
 * Shows one monster on the character select screen. SetMonster shows the monster's icon, tinted
 * grey when SaveData reports it locked, and a click passes the monster and this button to the
 * screen given through SetCharacterSelectScreen, which must be set before any click.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class LanrotiaCharacterButton : MonoBehaviour
{
    public PlayerController.Rarity rarity;
    public PlayerController monster;
    public RectTransform rectTransform;
    Image buttonImage;

    LanrotiaCharacterSelectScreen charScreen;
   


	// Use this for initialization
    void Awake()
    {
        buttonImage = GetComponent<Image>();
        // This overwrites any rectTransform assigned in the Inspector.
        rectTransform = GetComponent<RectTransform>();

    }

    public void SetCharacterSelectScreen(LanrotiaCharacterSelectScreen charScreen)
    {
        this.charScreen = charScreen;
    }

    public void MyClick()
    {
        charScreen.SetMonster(monster, this, null);
    }

    void Update()
    {
        
    }

    public void SetMonster(PlayerController monster)
    {
        // Fetches the components here when SetMonster runs before Awake, since buttonImage is
        // still null at that point.
        if (buttonImage == null)
        {
            buttonImage = GetComponent<Image>();
            rectTransform = GetComponent<RectTransform>();
        }
        this.monster = monster;
        buttonImage.sprite = monster.spriteicon;
        if(SaveData.CharacterUnlocked(monster.unlockReferenceName))
        {
            buttonImage.color = Color.white;
        } else
        {
            buttonImage.color = Color.grey;
        }
    }
}
