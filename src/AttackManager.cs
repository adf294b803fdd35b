/*
 * Drives a quiz battle on a map hexagon against a server: an attack or train request opens the
 * fight, then the answers are submitted, or the fight is given up or resumed later. Results live
 * in three static fields. doBattle and ParseTryAttackResult fill tryAttackResult, ParseResumeFight
 * fills resumeFight, and ParseSubmitResult fills attackResult. Each request goes through
 * RequestManager.DoQuery and then a parse step, which turns the response data into these objects
 * and stores the attack questions through QuestionManager. DoSubmit and DoGiveUp read
 * tryAttackResult, when set, to tell the map socket which hexagon changed, and then clear it.
 */
using System;
using System.Collections.Generic;
using SimpleJSON;
using RSG;
using Valderix.Exceptions;

public class AttackManager : Singleton<AttackManager> {


    // Datas ==============
    static TryAttackResult tryAttackResult;
    static ResumeFight resumeFight = null;
    static AttackResult attackResult = null;


    // Getters ==============
    public enum BATTLE_TYPE { PRACTICE = 3, ATTACK = 1, TRAIN = 2}

    /// <summary>
    /// Only a character still in a room (room_id other than -1) has a fight to resume; otherwise
    /// the promise is rejected with a localized message and no request is sent.
    /// </summary>
    public IPromise ResumeFight () {
        if(Singleton<UserManager>.Instance.CurrentGc().room_id != -1) {
            var req = APIRooms.ResumeFight();
            return Singleton<RequestManager>.Instance.DoQuery(req)
            .Then(response => {return ParseResumeFight(response);})
            .Catch(err => {throw err;});
        }
        return Promise.Rejected(new Exception(I2.Loc.ScriptLocalization.Get("AttackManager/Error/NoNeedToResume", false)));
    }

    public IPromise DoSubmit(string[] answers, int qid, bool isTimeout) {
        // Must run before ResetTryAttackResult, because it takes the hexagon coordinates from
        // tryAttackResult.
        emitMapRefresh();

        // A resumed fight never sets tryAttackResult, so the type saved when the battle began
        // serves as the fallback; a fresh attack or train overrides it with the type recorded in
        // tryAttackResult.
        var battleType = (BATTLE_TYPE)PreferenceManager.LastBattleType;
        if(GetTryAttackResult() != null) {
            battleType = (BATTLE_TYPE) GetTryAttackResult().BattleType;
        }

        // The battle is cleared and the room left before the request is sent, so this client state
        // is gone even if the submit fails.
        ResetTryAttackResult();
        Singleton<UserManager>.Instance.CurrentGc().LeaveRoom();

        // Builds a JSON array by hand, quotes and backslashes in an answer escaped.
        // ["a","b"] for two answers.
        var ansStrs = "[";
        int i = 0;
        foreach(var ans in answers) {
            // Backslashes are doubled first and quotes escaped second, and a null answer becomes
            // an empty string. For the answers x"y and z, the result is ["x\"y","z"].
            ansStrs += "\"" + (ans ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"" + (i != answers.Length - 1 ? "," : string.Empty);
            i++;
        }
        ansStrs += "]";

        var param = new Dictionary<string, string>()
        {
            { "ans", ansStrs }
        };
        if(isTimeout)
        {
            // The timeout flag is added only when true; otherwise the parameter is absent.
            param.Add("timeout", "true");
        }

        var req = APIRooms.SubmitAnswer(qid, param);
        return Singleton<RequestManager>.Instance.DoQuery(req)
        .Then(response => {return ParseSubmitResult(battleType, response);})
        .Catch(err => {throw err;});
        }

    /// <summary>
    /// Records TRAIN as the last battle type before the request, so a fight resumed later submits
    /// as training.
    /// </summary>
    public IPromise DoTrain (int x, int y) {
        PreferenceManager.LastBattleType = (int)(BATTLE_TYPE.TRAIN);
        var req = APIRooms.Train(x, y);
        return doBattle(BATTLE_TYPE.TRAIN, req, x, y);
    }

    public IPromise DoAttack (int x, int y, int hmId = -1, bool isSaveEnergyMode = false) {
        PreferenceManager.LastBattleType = (int)(BATTLE_TYPE.ATTACK);
        var req = APIRooms.Attack(x, y, hmId,isSaveEnergyMode);
        return doBattle(BATTLE_TYPE.ATTACK, req, x, y);
    }

    /// <summary>
    /// For non-practice battles, a fresh TryAttackResult holding x and y is created before the
    /// query, because ParseTryAttackResult writes into it and SaveAttackResult stores the outcome
    /// code there. Only when that code is RESULT_OK are the map refresh and the attack notice, with
    /// the former owner's id, sent over the socket.
    /// </summary>
    private IPromise doBattle(BATTLE_TYPE battleType, ValderixRequest req, int x = -1, int y = -1) {
        if(battleType != BATTLE_TYPE.PRACTICE)
            tryAttackResult = new TryAttackResult(x, y);

        return Singleton<RequestManager>.Instance.DoQuery(req)
        .Then(response => {return ParseTryAttackResult(battleType, response);})
        .Then(attackResult => {return SaveAttackResult(attackResult);})
        .Then(() => {
            if(battleType != BATTLE_TYPE.PRACTICE && tryAttackResult.Result == TryAttackResult.RESULT_OK) {
                Singleton<WebSocketCenter>.Instance.EmitMapRefresh(x, y);
                Singleton<WebSocketCenter>.Instance.EmitAttack(tryAttackResult.OrgOwnerGcId, x, y);
            }
        })
        .Catch(err => {throw err;});
    }

    /// <summary>
    /// Sends the map refresh and clears the battle before the give-up request; the room is left
    /// only once the server answers successfully.
    /// </summary>
    public IPromise DoGiveUp () {
        emitMapRefresh();
        ResetTryAttackResult();

        var req = APIRooms.GiveUp();
        return Singleton<RequestManager>.Instance.DoQuery(req)
        .Then(response => {
            Singleton<UserManager>.Instance.CurrentGc().LeaveRoom();
            return Promise.Resolved();
        })
        .Catch(err => {throw err;});
    }

    /// <summary>
    /// Nothing is checked on the MainMenu screen. Otherwise, a missing current character rejects. A
    /// character in a room triggers ResumeFight, which switches to the AnswerQuestion screen on
    /// success, or gives up and refreshes the map on failure. The outer promise is resolved right
    /// after the resume is started, without waiting for it.
    /// </summary>
    public IPromise FightingCheck () {
        if(ScenesController.currentScreenName == "MainMenu")
        {
            return Promise.Resolved();
        }

        return new Promise((resolved, rejected) => {
            var gc = Singleton<UserManager>.Instance.CurrentGc();
            if(gc != null) {
                if(gc.room_id != -1) {
                    ResumeFight()
                    .Then(() => {
                        Singleton<ScenesController>.Instance.SwitchScreen("HexagonMap", "AnswerQuestion");
                    })
                    .Catch(err => {
                        DoGiveUp().Then(() => { return Singleton<MapManager>.Instance.RefreshMap(); });
                        rejected(err);
                    });
                }
                resolved();
            } else {
                rejected(new Exception("Current Gc Not Found!"));
            }
        });
    }

    public ResumeFight GetResumeFight () { return resumeFight; }

    public TryAttackResult GetTryAttackResult(){ return tryAttackResult; }

    public AttackResult GetAttackResult(){ return attackResult; }

    public void ResetTryAttackResult () { tryAttackResult = null; }

    public void ResetResumeFight () { resumeFight = null; }

    /// <summary>
    /// Does nothing when no battle is recorded.
    /// </summary>
    void emitMapRefresh () {
        if(tryAttackResult != null)
            Singleton<WebSocketCenter>.Instance.EmitMapRefresh(tryAttackResult.AttackX, tryAttackResult.AttackY);
    }

    /// <summary>
    /// Stores the outcome code produced by ParseTryAttackResult, one of the TryAttackResult RESULT
    /// constants, in the current tryAttackResult.
    /// </summary>
    IPromise SaveAttackResult(int attackResult) {
        tryAttackResult.Result = attackResult;
        return Promise.Resolved();
    }

    /// <summary>
    /// Questions and their type-specific info are written to local storage before the type check.
    /// An unsupported type is therefore stored first and then reported by throwing
    /// QTypeNotSupportedException, which the calling parse step turns into a rejection.
    /// </summary>
    List<Question> SaveAttackQuestion(ServerResponse response) {
        var jsonQuestionObj = response.DataJSONObject()["attack_questions"];
        var qInfoObj = response.DataJSONObject()["q_infos"];

        var questions = Singleton<QuestionManager>.Instance.SaveQuestionsToSQLite(jsonQuestionObj.ToString());
        Singleton<QuestionManager>.Instance.SaveQuestionInfoModels(qInfoObj);

        if(!Singleton<QuestionManager>.Instance.IsQuestionInfoModelsSupported(qInfoObj))
        {
            throw new QTypeNotSupportedException(I2.Loc.ScriptLocalization.Get("QuestionManager/Error/QTypeNotSupported", false));
        }

        return questions;
    }

    /// <summary>
    /// Remaining time and the monster flag arrive as JSON strings and are converted. A conversion
    /// failure rejects before resumeFight is replaced, while a failure in saving the questions
    /// rejects after it.
    /// </summary>
    IPromise ParseResumeFight (ServerResponse response) {
        return new Promise((resolved, rejected) => {
            try {
                var dataObj = response.DataJSONObject();
                float remainSeconds = Convert.ToSingle((string)dataObj["remain_seconds"]);
                bool isAttackMonster = Convert.ToBoolean((string)dataObj["is_attack_monster"]);

                resumeFight = new ResumeFight();
                resumeFight.RemainSeconds = remainSeconds;
                resumeFight.AttackQuestions = SaveAttackQuestion(response);
                resumeFight.IsAttackMonster = isAttackMonster;

                resolved();
            } catch (Exception e) {
                rejected(e);
            }
        });
    }

    /// <summary>
    /// A refused battle resolves with an outcome code instead of rejecting. No quota is tested
    /// first, then too few questions, and only when both pass are the fields of tryAttackResult
    /// filled and RESULT_OK returned. For example, is_no_quota "true" gives RESULT_NO_QUOTA
    /// whatever has_enough_question says.
    /// </summary>
    IPromise<int> ParseTryAttackResult (BATTLE_TYPE battleType, ServerResponse response) {
        var promise = new Promise<int>((resolved, rejected) => {
            try {
                var res = response.DataJSONObject();

                var isNoQuota = Convert.ToBoolean((string)res ["is_no_quota"]);
                var isAttackMonster = Convert.ToBoolean((string)res ["is_attack_monster"]);
                var has_enough_question = Convert.ToBoolean((string)res ["has_enough_question"]);

                // Counl't get question and no_quota
                if (isNoQuota) {
                    resolved(TryAttackResult.RESULT_NO_QUOTA);
                    return;
                }

                // Couldn't attack hexagon as question is insufficient
                if (!has_enough_question) {
                    resolved(TryAttackResult.RESULT_NO_ENOUGH_Q);
                    return;
                }

                if (!isNoQuota & has_enough_question) {

                    var remainSeconds = Convert.ToSingle((string)res["remain_seconds"]);

                    tryAttackResult.BattleType = (int)battleType;
                    tryAttackResult.OrgOwnerGcId = res["org_owner_gc_id"].AsInt;
                    tryAttackResult.RemainSeconds = remainSeconds;
                    tryAttackResult.AttackQuestions = SaveAttackQuestion(response);
                    tryAttackResult.IsAttackMonster = isAttackMonster;

                    resolved(TryAttackResult.RESULT_OK);
                }
                
            } catch (Exception e) {
                rejected(e);
            }
        });

        return promise;
    }


    /// <summary>
    /// Builds attackResult from the submit response, where the counters arrive as strings. correct
    /// is true only for the value 1, and total_damage and level_up_data become 0 when the value
    /// reads as null. A non-numeric value throws and rejects the promise.
    /// </summary>
    private IPromise ParseSubmitResult (BATTLE_TYPE battleType, ServerResponse response) {
        var promise = new Promise((resolved, rejected) => {
            var jsonObject = response.DataJSONObject();

            try {
                var level_up_data = (string)jsonObject["level_up_data"];
                var hexagon_owner_changed = (string)jsonObject["hexagon_owner_changed"];
                var need_update_quota = (string)jsonObject["need_update_quota"];
                var total_damage = (string)jsonObject["total_damage"];
                var awardMonster = jsonObject["award_monster"].ToString();

                attackResult = new AttackResult();
                attackResult.battle_type = (int)battleType;
                attackResult.correct = Convert.ToInt32((string)jsonObject["correct"]) == 1;
                attackResult.money = Convert.ToInt32 ((string)jsonObject["money"]);
                attackResult.exp = Convert.ToInt32((string)jsonObject["exp"]);
                attackResult.hexagon_owner_changed = hexagon_owner_changed == "true";
                attackResult.need_update_quota = object.Equals(need_update_quota, "true");
                attackResult.has_props = CheckItemReleased(awardMonster);
                attackResult.total_damage = !object.Equals(total_damage, "null") ? Convert.ToInt32(total_damage) : 0;
                attackResult.level_up_data = !object.Equals(level_up_data, "null") ? Convert.ToInt32(level_up_data) : 0;

                if (attackResult.has_props)
                {
                    // The monster id is read only when CheckItemReleased reports the award as
                    // released.
                    attackResult.monster_id = jsonObject["award_monster"]["id"].AsInt;
                }

                // The heal value is read only for a correct training answer, taken from the fifth
                // element of heal_hexagon_data.
                if (attackResult.battle_type == (int)BATTLE_TYPE.TRAIN)
                {
                    if (attackResult.correct)
                    {
                        attackResult.heal_value = jsonObject["heal_hexagon_data"][4].AsInt;
                    }
                }

                resolved();

            } catch(Exception e) {
                rejected(e);
            }
        });
        
        return promise;
    }

    /// <summary>
    /// The serialized form of a JSON string keeps its quotes, so an award given as the string null
    /// arrives as "\"null\"" and counts as no item. Any other award is parsed and its id checked
    /// with PropsManager.
    /// </summary>
    bool CheckItemReleased(string awarsMonster)
    {
        if (awarsMonster == "\"null\"")
            return false;

        var awarsMonsterJSON = JSON.Parse(awarsMonster);

        return Singleton<PropsManager>.Instance.IsReleasedMonster(awarsMonsterJSON["id"].AsInt);
    }
}
