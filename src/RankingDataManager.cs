/*
 * Loads territory and answer rankings from the server, each as a list of named groups holding a
 * top list and a list of nearby ranks, and keeps them in two dictionaries keyed by group name. One
 * current group name is shared by both kinds and picks which group the getters return.
 * RefreshRankings empties both dictionaries before fetching, so callers see no groups until the
 * responses are parsed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SimpleJSON;
using RSG;

public class RankingDataManager : Singleton<RankingDataManager> {

    // Variables ==============

    public enum RANK_TYPE {
        TERRITORY,
        ANSWER
    };
    /// <summary>
    /// Counts the enum members, which is two here.
    /// </summary>
    public static int rankTypeNum {
        get { return Enum.GetNames(typeof(RANK_TYPE)).Length; }
    }
    string _currentRankGroupName;
    public string currentRankGroupName {
        get {
            return _currentRankGroupName;
        }
    }

    /// <summary>
    /// Filled by parseRankingResponse; a group name repeated within one response makes
    /// Dictionary.Add throw.
    /// </summary>
    Dictionary<string, RankGroup> _territoryRankGroups = new Dictionary<string, RankGroup>();
    Dictionary<string, RankGroup> _answerRankGroups = new Dictionary<string, RankGroup>();


    // Getters =============

    public RankGroup GetCurrentRankGroup (bool isTerritory) {
        RankGroup rg = null;
        // Returns null when the current name has no group of the requested kind.
        if(isTerritory)
            _territoryRankGroups.TryGetValue(_currentRankGroupName, out rg);
        else
            _answerRankGroups.TryGetValue(_currentRankGroupName, out rg);
        return rg;
    }

    /// <summary>
    /// Names come from the territory groups only.
    /// </summary>
    public List<string> GetRankGroupsNameList () {
        return _territoryRankGroups.Keys.ToList();
    }


    // Setters =============

    public void SelectRankGroup (string rankGroupName) {
        // A name is accepted only if both kinds have that group; otherwise the selection stays as
        // it was.
        if(_territoryRankGroups.ContainsKey(rankGroupName) &&
           _answerRankGroups.ContainsKey(rankGroupName))
            _currentRankGroupName = rankGroupName;
    }


    // Refresh Datas =============

    public IPromise RefreshRankings() {
        // Both dictionaries are cleared first, because parsing adds groups with Add and would
        // throw on names kept from an earlier load.
        clearRankGroups();
        return Promise.All(
            RefreshTerritoryRanking(),
            RefreshAnswerRanking() );
    }

    public RankGroup GetCurrentRankGroup (RANK_TYPE rankType) {
        RankGroup rg = null;
        switch(rankType) {
            case RANK_TYPE.TERRITORY: _territoryRankGroups.TryGetValue(_currentRankGroupName, out rg); break;
            case RANK_TYPE.ANSWER:    _answerRankGroups   .TryGetValue(_currentRankGroupName, out rg); break;
        }
        return rg;
    }

    public IPromise RefreshTerritoryRanking () {
        var req = APIRankings.Territory(50, "normal");
        return Singleton<RequestManager>.Instance.DoQuery(req)
        .Then(serverResponse => {
            return parseRankingResponse(serverResponse, _territoryRankGroups);
        });
    }

    public IPromise RefreshAnswerRanking () {
        var req = APIRankings.ProblemSolving(50, "normal");
        return Singleton<RequestManager>.Instance.DoQuery(req)
        .Then(serverResponse => {
            return parseRankingResponse(serverResponse, _answerRankGroups);
        });
    }

    /// <summary>
    /// The first group of each response becomes current, so when both refreshes run together, the
    /// one parsed last sets the name.
    /// </summary>
    IPromise parseRankingResponse (ServerResponse response, Dictionary<string, RankGroup> rankGroups) {
        var rankGroupNodes = response.DataJSONObject().AsArray;
        for(int i = 0; i < rankGroupNodes.Count; i++) {
            var newRankGroup = createRankGroup(rankGroupNodes[i]);
            if(i == 0)
                _currentRankGroupName = newRankGroup.name;
            rankGroups.Add(newRankGroup.name, newRankGroup);
        }
        return Promise.Resolved();
    }

    void clearRankGroups () {
        _territoryRankGroups.Clear();
        _answerRankGroups.Clear();
    }

    RankGroup createRankGroup (JSONNode rankGroupData) {
        var rg = new RankGroup();
        rg.name = rankGroupData["name"];
        rg.topRanks = new List<Rank>();
        rg.nearRanks = new List<Rank>();
        // Top ranks come from "topten" and nearby ranks from "near".
        var topRanksNode  = rankGroupData["topten"].AsArray;
        var nearRanksNode = rankGroupData["near"  ].AsArray;
        foreach(JSONNode rankData in topRanksNode) {
            rg.topRanks.Add(createRank(rankData)); 
        }
        foreach(JSONNode rankData in nearRanksNode) {
            rg.nearRanks.Add(createRank(rankData)); 
        }
        return rg;
    }

    Rank createRank (JSONNode rankData) {
        var r = new Rank();
        r.gc_id    = rankData["gamecharacter_id"].AsInt;
        r.number   = rankData["number"].AsInt;
        r.rank     = rankData["rank"].AsInt;
        r.nickname = rankData["nickname"];
        return r;
    }

    /// <summary>
    /// Looks in the first group of the chosen kind and returns the current character's rank from
    /// its nearby list. No groups gives 0. If the character isn't in that list, FirstOrDefault
    /// yields null, reading rank throws, and the catch logs it and returns 0.
    /// </summary>
    public int GetCurrenctGCRank(RANK_TYPE rankType)
    {
        var rankings = rankType == RANK_TYPE.TERRITORY ? _territoryRankGroups : _answerRankGroups;
        var groupName = rankings.Keys.FirstOrDefault();
        if (groupName == null)
            return 0;

        var rankList = rankings[groupName].nearRanks;

        try
        {
            return rankList.FirstOrDefault(r => r.gc_id == Singleton<UserManager>.Instance.CurrentGc().id).rank;
        }
        catch (Exception e)
        {
            UnityEngine.Debug.Log("Get Gc Rank:" + e.Message);
            return 0;
        }
    }
}
