/*
 * Ranking data: Rank is one entry, and RankGroup holds a named top list and near list, which
 * GetRanks returns for WORLD and SELF respectively.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Rank{
    public int gc_id { get; set; }
    public int number { get; set; }
    public int rank { get; set; }
    public string nickname { get; set; }
}

public class RankGroup{
    public enum RANK_SCOPE {
        WORLD,
        SELF
    }

    public static int rankScopeNum {
        get {
            // Counts the enum's names, giving 2 for WORLD and SELF.
            return Enum.GetNames(typeof(RANK_SCOPE)).Length;
        }
    }

    public string name { get; set; }
    public List<Rank> topRanks { get; set; }
    public List<Rank> nearRanks { get; set; }

    public List<Rank> GetRanks(RANK_SCOPE rankScope){
        switch(rankScope){
        case RANK_SCOPE.WORLD:
            return this.topRanks  ;
        case RANK_SCOPE.SELF:
            return this.nearRanks;
        }
        return null;
    }
}
