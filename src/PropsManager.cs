/*
 * Keeps an in-memory list of monster and item records, loaded from the local ORM store or from the
 * server, plus a shop list grouped by category, and sends use and place requests for items.
 * RefreshMonsters takes the server path once the last update is older than the refresh period, and
 * the local path otherwise. The local path still falls back to the server when no stored record
 * has translations or reading fails. The server path fetches translations into jsonTranslations,
 * then monster data, merges the two by id, saves them and stamps the update time. Shop items are
 * fetched separately, filtered to RELEASED_ITEMS by url and split by kind.
 */
using UnityEngine;
using RSG;
using System;
using System.Linq;
using BestHTTP;
using System.Collections.Generic;
using I2.Loc;

public class PropsManager : Singleton<PropsManager> {
    public const string KIND_ALL = "All";
    public const string KIND_MONSTER = "Monster";
    public const string KIND_LAND = "Land";
    public const string KIND_PROP = "Prop";
    public const int DEFAULT_REFRESH_DAY_PERIOD = 7;

    List<Monster> monsters = new List<Monster> ();
    List<Monster> shopItems = new List<Monster> ();
    Dictionary<string, List<Monster>> itemKinds = new Dictionary<string, List<Monster>>();
    SimpleJSON.JSONArray jsonTranslations;

    #region API functions

    public IPromise RefreshMonsters () {
        if (IsMonsterNeedRefresh()) {
            return RefreshMonstersFromServer ();
        }

        return RefreshMonstersFromLocal ();
    }

    public IPromise ForceRefreshMonster () {
        return RefreshMonstersFromServer ();
    }

    IPromise RefreshMonstersFromLocal () {
        try {
            monsters = GetAllMonsters();

            if (IsTranslationSaved()) {
                return Promise.Resolved ();
            }

            return RefreshMonstersFromServer ();
        } catch {
            return RefreshMonstersFromServer ();
        }
    }

    bool IsTranslationSaved () {
        var monstersFromLocal = ORMModel<Monster>.All ();
        var rlt = monstersFromLocal
            .Where (m => m.translations != null);

        if (rlt.Count() > 0) {
            return true;
        }
        return false;
    }

    IPromise RefreshMonstersFromServer () {
        return Promise.Resolved()
            .Then(()=>{
                return RefreshTranslations();
            })
            .Then(()=>{
                var req = APIMap.MonsterData ();
                return Singleton<RequestManager>.Instance.DoQuery (req);
            })
            .Then (response => {
                return saveMonstersToLocal (response);
            })
            .Then (() => {
                // The time is recorded only after the save succeeds, so a failed refresh does not
                // restart the refresh period.
                PreferenceManager.LastMonsterUpdateTime = DateTime.Now;
            })
            .Catch (err => {
                // Any failure in the chain, from either request or from the save, is replaced by
                // one localized exception, and the original error is dropped.
                throw new Exception (ScriptLocalization.Get("Map/Tip/FailedToLoadMonster"));
            });
    }

    public IPromise<Monster> GetPropsInfo (int propsId) {
        var monster = FindPropsByID (propsId);
        if (monster == null) {
            return Promise<Monster>.Rejected (new Exception (ScriptLocalization.Get("Map/Tip/FailedToGetMonsterInfo")));
        }

        return Promise<Monster>.Resolved (monster);
    }

    public Monster FindPropsByID (int monsterID) {
        // Lookups search the in-memory list only, so they return null until RefreshMonsters has
        // filled it; with duplicate keys, the first match wins.
        return monsters.FirstOrDefault (m => m.id == monsterID);
    }

    public Monster FindPropsByName (string monsterName) {
        return monsters.FirstOrDefault (m => m.name == monsterName);
    }

    public Monster FindPropsByUrl (string monsterUrl) {
        return monsters.FirstOrDefault (m => m.url == monsterUrl);
    }

    public Sprite GetMonsterSprite (int monsterID) {
        // Loads from Resources, using the record's url as a folder name under the ocean monsters
        // path.
        return Resources.Load<Sprite>("Images/Maps/Monsters/ocean/" + 
            FindPropsByID(monsterID).url + "/backpack_pic");
    }

    #endregion


    public IPromise RefreshTranslations () {
        return new Promise ((resolved, rejected) => {
            Singleton<RequestManager>.Instance.DoQuery (APIBackpack.MonsterTranslations ())
                .Then (response => {
                    jsonTranslations = response.DataJSONObject ().AsArray;
                    resolved ();
                })
                .Catch(err => {
                    rejected (new Exception (ScriptLocalization.Get("Map/Tip/FailedToGetMonsterInfo")));
                });
        });
    }

    public IPromise RefreshShopItems () {
        var shopItemReq = APIBackpack.ShopItems ();
        return new Promise ((resolved, rejected) => {
            Singleton<RequestManager>.Instance.DoQuery (shopItemReq)
                .Then (response => {
                    shopItems.Clear();
                    // The category dictionary is replaced rather than cleared, so a list handed
                    // out earlier by GetShopitemsByKind keeps its old contents.
                    itemKinds = new Dictionary<string, List<Monster>>();

                    shopItems = ORMModel<Monster>.DeserializeArrayFromString(response.DataJSONObject().ToString());
                    // Re-reads shopItems through the singleton and keeps only entries whose url is
                    // in RELEASED_ITEMS, so every category below holds released items only.
                    shopItems = Singleton<PropsManager>.Instance.GetReleasedShopItems ();

                    // Items whose kind appears in none of the three lists stay in shopItems, and
                    // so in the All view, but belong to no category.
                    itemKinds.Add(KIND_MONSTER, shopItems.Where(m => KINDS_IN_MONSTER.Contains(m.kind)).ToList());
                    itemKinds.Add(KIND_LAND, shopItems.Where(m => KINDS_IN_LAND.Contains(m.kind)).ToList());
                    itemKinds.Add(KIND_PROP, shopItems.Where(m => KINDS_IN_PROP.Contains(m.kind)).ToList());

                    resolved ();
                })
                .Catch (err => {
                    rejected (new Exception (ScriptLocalization.Get("Map/Tip/FailedToGetMonsterInfo")));
                });
        });
    }

    public void UpdateShopItemLocale () {
        foreach (var item in shopItems) {
            // Copies the translated name from the monster record with the same id, so monsters
            // must already be loaded.
            item.name = monsters.FirstOrDefault (m => m.id == item.id).GetTranslastedName ();
        }
    }

    public List<Monster> GetShopitemsByKind (string kind) {
        if (kind == KIND_ALL) {
            return GetShopitems();
        }

        // Only the Monster, Land and Prop keys exist, and RefreshShopItems fills them; any other
        // kind, or a call before that, throws KeyNotFoundException.
        return itemKinds[kind];
    }

    public List<Monster> GetShopitems () {
        return shopItems;
    }

    IPromise saveMonstersToLocal (ServerResponse response) {
        monsters = ORMModel<Monster>.DeserializeArrayFromString (
            response.DataJSONObject ().ToString ()
        );

        //server的translation如果有錯只能server修正，那麼client就強制覆蓋好了 <- 因為常常有錯字問題
        if (jsonTranslations != null) {
            foreach (var jsonT in jsonTranslations) {
                SimpleJSON.JSONNode node = jsonT;
                // A translation whose id is not in the monster list is skipped.
                var monster = monsters.FirstOrDefault (m => m.id == node["id"].AsInt);
                if (monster != null) {
                    // The whole translation node is stored as JSON text, replacing whatever
                    // translations the monster data carried.
                    monster.translations = node.ToString ();
                }
            }
        }

        ORMModel<Monster>.Create (monsters, true);
        return Promise.Resolved ();
    }

    public static bool IsMonsterNeedRefresh () {
        // TimeSpan.Days counts whole days only. So 7 days 23 hours gives 7 and no refresh, while 8
        // days gives 8 and triggers one.
        if (DateTime.Now.Subtract (PreferenceManager.LastMonsterUpdateTime).Days > DEFAULT_REFRESH_DAY_PERIOD) {
            return true;
        }

        return false;
    }

    /// <summary>
    /// The KINDS_IN lists map item kind strings onto the shop categories. RELEASED_ITEMS is matched
    /// against url, not kind.
    /// </summary>
    public static List<string> KINDS_IN_MONSTER = new List<string>(new string[]{"monster"});
    public static List<string> KINDS_IN_LAND = new List<string>(new string[]{"wild_prop", "terrain_prop"});
    public static List<string> KINDS_IN_PROP = new List<string>(new string[]{"self_prop", "attack_prop", "defend_prop"});
    public static List<string> KINDS_FOR_SELF = new List<string>(new string[]{"self_prop", "monster", "terrain_prop", "attack_prop", "defend_prop"});
    public static List<string> KINDS_FOR_WILD = new List<string>(new string[]{"self_prop", "wild_prop"});
    public static List<string> KINDS_FOR_OTHER = new List<string>(new string[]{"self_prop"});
    public static List<string> RELEASED_ITEMS = new List<string>(new string[]{
        "M_M1L1", "M_M2L1", "M_M3L1", "P_EnergyPill1", "P_EnergyPill2", "P_EnergyPill3", "P_fertilizer1", "P_fertilizer2", "P_fertilizer3"
    });

    #region 使用道具

    /**
    * 使用道具的wrapper。會判斷是要使用還是放置
    * monster: 怪獸資料
    * placeCoord: 放置的座標
    * targetCoord: 放置的目標
    */
    public IPromise DoUse (Monster monster, HexCoord placeCoord = null, HexCoord targetCoord = null) {
        // Only self_prop items are used without a location; every other kind goes to PlaceItem
        // with the given coordinates.
        if (monster.kind == "self_prop"){
            return UseItem (monster);
        } else {
            return PlaceItem (monster, placeCoord, targetCoord);
        }
    }

    /**
    * 使用道具
    * monster: 怪獸資料
    */
    public IPromise UseItem (Monster monster) {
        var useRequest = APIBackpack.UseItems (monster.id, 1);
        return new Promise((resolved, rejected)=>{
            Singleton<RequestManager>.Instance.DoQuery (useRequest)
                .Then (response => {
                    //需要refresh地图,同步状态
                    Singleton<MapManager>.Instance.RefreshMap ().Then(()=>{
                        resolved ();
                    }).Catch(rejected);
                })
                .Catch (err => {
                    //需要refresh地图,同步状态,拿到最新的地图数据
                    Singleton<MapManager>.Instance.RefreshMap ().Then(()=>{
                        Singleton<ModalFactory>.Instance.ShowMessage(err.Message);
                        rejected(err);
                    }).Catch(e => rejected(err));
                });
        });
    }

    /**
    * 放置道具
    * monster: 怪獸資料
    * placeCoord: 放置的座標
    * targetCoord: 放置的目標
    */
    public IPromise PlaceItem (Monster monster, HexCoord placeCoord, HexCoord targetCoord = null) {
        var placeRequest = APIBackpack.PlaceItem (monster.id, placeCoord, targetCoord);
        return new Promise((resolved, rejected)=>{
            Singleton<RequestManager>.Instance.DoQuery (placeRequest)
                .Then (response => {
                    //需要refresh地图,同步状态
                    Singleton<MapManager>.Instance.RefreshMap ().Then(()=>{
                        resolved();
                    }).Catch(rejected);
                    
                })
                .Catch (err => {
                    //需要refresh地图,同步状态
                    Singleton<MapManager>.Instance.RefreshMap ().Then(()=>{
                        rejected(err);
                    }).Catch(e => rejected(err));
                });
            });
    }
    #endregion

    #region LocalDB函數

    public List<Monster> GetAllMonsters () {
        return ORMModel<Monster>.All ();
    }

    public List<Monster> GetReleasedMonster () {
        // Reads the local store on each call rather than the cached monsters list, so
        // IsReleasedMonster sees saved records even if monsters has not been loaded.
        return ORMModel<Monster>.All ().Where (m => RELEASED_ITEMS.Contains(m.url)).ToList();
    }

    public List<Monster> GetReleasedShopItems () {
        return  shopItems.Where (m => RELEASED_ITEMS.Contains(m.url)).ToList();
    }

    public bool IsReleasedMonster (int id) {
        return GetReleasedMonster().Exists(m => m.id == id);
    }

    #endregion
}
