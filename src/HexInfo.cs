/*
 * Caches the server's detail record for one hex. Refresh queries the HexagonInfo endpoint, and
 * parseHexInfo overwrites experience, HP, level, ownership, fight and train permissions, and the
 * monster id list. A flag keeps only one request in flight per instance.
 */
using RSG;
using System.Collections.Generic;

public class HexInfo
{
  private bool _isRefreshing = false;

  public List<int> monsterIDs = new List<int>();

  public int maxExp { get; private set; }

  public int currentExp { get; private set; }

  public int maxHp { get; private set; }

  public int currentHp { get; private set; }

  public int level { get; private set; }

  public bool isWild { get; private set; }

  public string ownerNickname { get; private set; }

  public bool canFight { get; private set; }

  public bool canTrain { get; private set; }

  public string cantFightMessage { get; private set; }

  public string cantTrainMessage { get; private set; }

  /// <summary>
  /// Caps at maxHp but has no lower bound, so a negative value can take currentHp below zero.
  /// </summary>
  public void AddHP(int value)
  {
    currentHp += value;

    if (currentHp > maxHp)
    {
      currentHp = maxHp;
    }
  }

  public IPromise Refresh(HexCoord hexCoord)
  {
    // A call made while a request is in flight resolves at once, without waiting for or receiving
    // the pending result.
    if (_isRefreshing == true)
    {
      return Promise.Resolved();
    }

    _isRefreshing = true;

    ValderixRequest request = APIMap.HexagonInfo(hexCoord);

    return RequestManager.Instance.DoQuery(request)
        .Then(delegate (ServerResponse response)
        {
          // The flag is cleared on success and in Catch, so a failed request never blocks later
          // refreshes.
          _isRefreshing = false;
          parseHexInfo(response.DataJSONObject());
          return Promise.Resolved();
        })
        .Catch(delegate (System.Exception err)
        {
          _isRefreshing = false;
          throw err;
        });
  }

  private void parseHexInfo(SimpleJSON.JSONNode hexInfo)
  {
    // A max_exp of "infinity" is stored as 0.
    maxExp = (hexInfo["max_exp"] == "infinity") ? 0 : hexInfo["max_exp"].AsInt;
    currentExp = hexInfo["current_exp"].AsInt;

    maxHp = hexInfo["max_hp"].AsInt;
    currentHp = hexInfo["current_hp"].AsInt;

    level = hexInfo["level"].AsInt;
    isWild = hexInfo["is_wild"].AsBool;
    ownerNickname = hexInfo["owner_nickname"];

    string cantFightStatus = hexInfo["cant_fight_status"];
    string cantTrainStatus = hexInfo["cant_train_status"];

    // The text "null" means the action is allowed; any other text is kept as the message.
    canFight = (cantFightStatus == "null");
    canTrain = (cantTrainStatus == "null");

    cantFightMessage = (cantFightStatus != "null") ? cantFightStatus : string.Empty;
    cantTrainMessage = (cantTrainStatus != "null") ? cantTrainStatus : string.Empty;

    monsterIDs.Clear();

    SimpleJSON.JSONNode monsterList = hexInfo["monster_list"];
    if (monsterList != null)
    {
      for (int i = 0; i < monsterList.Count; ++i)
      {
        // Each hm_id is read as a string and parsed; non-numeric text makes Convert.ToInt32 throw.
        monsterIDs.Add(System.Convert.ToInt32((string)(monsterList[i]["hm_id"])));
      }
    }
  }
}
