/*
 * Stores a props row for the SQLite ORM, keyed by id, and serves localized text from the
 * translations column. That column is a JSON string keyed first by locale and then by field. The
 * locale comes from the current user's language_setting, so the getters need a current user to be
 * available.
 */
using System.Collections.Generic;
using UnityEngine;
using SQLite4Unity3d;
using SimpleJSON;

public class Monster : ORMModel<Monster>
{
	public const string PROP_MONSTER = "monster";
	public const string PROP_SELF = "self_prop";
	public const string PROP_TERRAIN = "terrain_prop";
	public const string PROP_WILD = "wild_prop";
	public const string PROP_ATTACK = "attack_prop" ;
	public const string PROP_DEFEND = "defend_prop" ;

	public Monster ()
	{
	}

	[PrimaryKey]
	public int id {get;set;}

	public string kind {get;set;}

    public string name {get;set;}
    public int money {get;set;}
    public int level {get;set;}
    public int sell_price {get;set;}
	public string url {get;set;}
	public string translations {get;set;}

	/// <summary>
	/// These are per-locale stores filled by the Set methods; the first value stored for a locale
	/// wins, and later calls for that locale are ignored.
	/// </summary>
	private Dictionary<string, string> nameTranslation = new Dictionary<string, string>();
	private Dictionary<string, string> descTranslation = new Dictionary<string, string>();

	public void SetNameTranslation(string locale, string translation) {
		if (!nameTranslation.ContainsKey(locale))
			nameTranslation.Add(locale, translation);
	}

	public void SetDescTranslation(string locale, string translation) {
		if (!descTranslation.ContainsKey(locale))
			descTranslation.Add(locale, translation);
	}

	public string GetTranslastedName() {
		return GetTranslation ("name");
	}

	public string GetTranslatedDescription() {
		return GetTranslation ("desc");
	}

	public string GetTranslatedFeature() {
		return GetTranslation ("feature");
	}

	private string currentLocale() {
		return UserManager.Instance.CurrentUser().language_setting;
	}

	/// <summary>
	/// Get localized text with given key , eg. get(name) will return the name of current locale 
	/// </summary>
	/// <returns>The translation.</returns>
	/// <param name="key">Key.</param>
	private string GetTranslation(string key) {
		// Example: with translations {"en":{"name":"X"}}, locale en and key name, the result is X.
		// The string is parsed again on every call.
		var locale = currentLocale();

		if (this.translations != null) {
			var data = JSON.Parse (this.translations);
			return data[locale][key].Value;
		}

		// Without a translations string the result is empty, not null.
		return string.Empty;
	}
}
