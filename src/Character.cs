/*
 * Character definition data with an id, a key, a string-to-int ability map and text fields;
 * GetImageSprite loads a sprite from Resources by appending key to a fixed folder path.
 */
using UnityEngine;
using System.Collections.Generic;

public class Character {

    public const string KEY_LIFE = "life";
    public const string KEY_RECOVERY = "recovery";
    public const string KEY_WEALTH = "wealth";
    public const string KEY_HONOR = "honor";
    public const string KEY_ATTACK = "attack";
    public const string KEY_ENERGY = "energy";

    public int id;
	public string key;
	public Dictionary<string, int> abilities;
	public string name;
	public string race;
	public string type;

    public Sprite GetImageSprite(){
        return Resources.Load<Sprite> ("Images/Users/Characters/CharacterImages/" + this.key);
    }
}
