/*
 * Decides which scene follows login from the current game character. When none has been chosen, it
 * loads the selectable characters from the server. The parsed list is kept in memory for
 * CharacterSelect and for looking up the current character's abilities. Choosing a character posts
 * the id, records it on the current game character, saves it and moves to the map scene.
 */
using Valderix.Exceptions;
using RSG;
using SimpleJSON;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class CharacterManager : Singleton<CharacterManager>
{
    List<Character> _characters = new List<Character>();
    private List<string> _abilityNames = new List<string>();
 
    #region Manage Character
    public IPromise CharacterCheckAndChangeScene()
    {
        return CharacterCheck().
            Then(sceneName =>
            {
                ScenesController.ToScenes(sceneName);
                return Promise.Resolved();
            });
    }

    /// <summary>
    /// Resolves with a scene name: "HexagonMap" when a character already exists, otherwise
    /// "CharacterSelect" once the list has loaded. Rejects when there is no current game character
    /// or the request fails.
    /// </summary>
    public IPromise<string> CharacterCheck()
    {
        return new Promise<string>(
            (resolve, reject) =>
           {
               Gamecharacter gc = UserManager.Instance.CurrentGc();
               if (gc == null)
               {
                   reject(new System.Exception("No gc found, cannot select character"));
                   return;
               }
               
               if (gc.hasCharacter)
               {
                   resolve("HexagonMap");
                   return;
               }

               this.getCharactersFromServer().
                    Then(
                        () =>
                        {
                            resolve("CharacterSelect");
                        }).
                    Catch((Exception err) =>
                    {
                        reject(err);
                    });
           });
    }

    public Dictionary<string, int> GetCurrentCharacterAbilities()
    {
        int id = UserManager.Instance.CurrentGc().character_id;
        // Needs a loaded character whose id matches. Otherwise FirstOrDefault yields null and
        // reading abilities throws.
        return _characters.FirstOrDefault(c => c.id == id).abilities;
    }
    #endregion

    #region Character Selection
    public List<Character> GetCaracters()
    {
        return _characters;
    }

    public IPromise ChooseCharacter(int id)
    {
        ValderixRequest request = APIGameCharacter.ChooseCharacter(id.ToString());

        // Failures are shown as a tip and handled by Catch, so the returned promise still
        // resolves. Callers such as CharacterSelect can therefore hide their loading modal either
        // way.
        return RequestManager.Instance.DoQuery(request).
			Then((response) =>
			{
			    saveCurrentCharacterID(id);
			    return Promise.Resolved().Then(() =>
			    {
			        ScenesController.ToScenes("HexagonMap");
			    });
			}).
			Catch((Exception err) =>
			{
                ModalFactory.Instance.ShowTip(err.Message);
			});
    }

    private void saveCurrentCharacterID(int id)
    {
        UserManager.Instance.CurrentGc().character_id = id;
        UserManager.Instance.CurrentGc().Save();
    }

    #endregion

    IPromise getCharactersFromServer()
    {
        ValderixRequest request = APIGameCharacter.GetCharacters();
        return RequestManager.Instance.DoQuery(request).
            Then((response) =>
            {
                return this.parseCharactersResult(response.DataJSONObject());
            });
    }

    IPromise parseCharactersResult(JSONNode response)
    {
        // The character list is rebuilt on each parse, while ability names are appended to the
        // existing name list.
        _characters.Clear();

        var abilityNames = response["ability_names"].AsArray;
        foreach (JSONNode abilityName in abilityNames)
        {
            _abilityNames.Add(abilityName.Value);
        }

        var characters = response["characters"].AsArray;
        foreach (JSONNode json in characters)
        {
            var abilities = new Dictionary<string, int>();
            var abilityArray = json["abilities"].AsArray;

            for (int i = 0; i < abilityArray.Count; i++)
            {
                // Values are named by position: the i-th value in a character's array gets the
                // i-th name. For example, names [life, attack] with values [12, 8] give life=12
                // and attack=8. A value beyond the known names throws.
                abilities.Add(_abilityNames[i], abilityArray[i].AsInt);
            }

            Character character = new Character();
            character.id = json["id"].AsInt;
            character.key = json["key"].Value;
            character.name = json["name"].Value;
            character.race = json["race"].Value;
            character.type = json["type"].Value;
            character.abilities = abilities;
            _characters.Add(character);
        }
        return Promise.Resolved();
    }
}
