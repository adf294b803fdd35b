/*
 * Shows one character's name, picture and six ability ratings. Each rating is drawn as one of four
 * level sprites chosen by fixed thresholds. SetCharacter must run before GetCharacterID, which
 * reads the stored character.
 */
using UnityEngine;
using UnityEngine.UI;

public class CharacterPanel : MonoBehaviour {

    private const string LEVEL_PATH = "Images/Users/Characters/Select/";
    private const string LEVEL_1 = "level_1";
    private const string LEVEL_2 = "level_2";
    private const string LEVEL_3 = "level_3";
    private const string LEVEL_4 = "level_4";
    private const int GAP_1 = 10;
    private const int GAP_2 = 15;
    private const int GAP_3 = 20;

    #region Settable Variables
    public Text txtCharacterName;
    public Image imgCharacter;
    public Image imgRace;
    public Image imgLife;
    public Image imgAttack;
    public Image imgRecovery;
    public Image imgHonor;
    public Image imgWealth;
    public Image imgEnergy;
    #endregion

    #region Gettable Variables
    Character _character;
    #endregion

    #region Local Method
    public void SetCharacter(Character character)
    {
        _character = character;
        setValues();
    }

    void setValues()
    {
        // The abilities dictionary must hold all six keys; a missing one throws
        // KeyNotFoundException.
        imgLife.sprite = getValueSprite(_character.abilities["life"]);
        imgAttack.sprite = getValueSprite(_character.abilities["attack"]);
        imgHonor.sprite = getValueSprite(_character.abilities["honor"]);
        imgRecovery.sprite = getValueSprite(_character.abilities["recovery"]);
        imgWealth.sprite = getValueSprite(_character.abilities["wealth"]);
        imgEnergy.sprite = getValueSprite(_character.abilities["energy"]);
        imgCharacter.sprite = _character.GetImageSprite();
        txtCharacterName.text = _character.name;
    }

    /// <summary>
    /// Loads the sprite from Resources on every call.
    /// </summary>
    Sprite getValueSprite(int value)
    {
        // The bands are below 10, 10 to 14, 15 to 19, and 20 or more. For example, 12 selects
        // level_2 and 20 selects level_4.
        if (value < GAP_1)
        {
            return Resources.Load<Sprite>(LEVEL_PATH + LEVEL_1);
        }
        else if (value < GAP_2)
        {
            return Resources.Load<Sprite>(LEVEL_PATH + LEVEL_2);
        }
        else if (value < GAP_3)
        {
            return Resources.Load<Sprite>(LEVEL_PATH + LEVEL_3);
        }
        else
        {
            return Resources.Load<Sprite>(LEVEL_PATH + LEVEL_4);
        }
    }
    
    #endregion

    public int GetCharacterID()
    {
        return _character.id;
    }
}
