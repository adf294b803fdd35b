/*
 * Plain data holders for an attack attempt: ResumeFight carries what is needed to continue a
 * fight, and TryAttackResult repeats those three fields and adds the target cell coordinates, an
 * integer outcome code and a battle type.
 */
using UnityEngine;
using System.Collections.Generic;

public class ResumeFight{

    public bool IsAttackMonster { get; set; }
    public float RemainSeconds { get; set; }
    public List<Question> AttackQuestions { get; set; }
}
    
public class TryAttackResult {
    /// <summary>
    /// -1: unknow, 0: success, 1: not enough quota, 2: not enough q-cards
    /// </summary>
    public enum ATTACK_RESULT {
        UNKNOW = -1,
        SUCCESS,
        FAIL_NO_QUOTA,
        FAIL_NO_ENOUGH_Q
    }
    /// <summary>
    /// These cast the enum to int so it can be compared with the int Result; counting up from
    /// UNKNOW = -1 gives 0, 1 and 2.
    /// </summary>
    public const int RESULT_OK = (int)ATTACK_RESULT.SUCCESS;
    public const int RESULT_NO_QUOTA = (int)ATTACK_RESULT.FAIL_NO_QUOTA;
    public const int RESULT_NO_ENOUGH_Q = (int)ATTACK_RESULT.FAIL_NO_ENOUGH_Q;

    /// <summary>
    /// -1: unknow, 0: attack, 1: train, 2: practice
    /// </summary>
    public enum BATTLE_TYPE{
        UNKNOW = -1,
        ATTACK,
        TRAIN,
        PRACTICE
    }

    public TryAttackResult(int attackX, int attackY) {
        AttackX = attackX;
        AttackY = attackY;
    }

    public int Result { get; set; }
    public int BattleType { get; set; }
    public int AttackX { get; set; }
    public int AttackY { get; set; }
    public int OrgOwnerGcId { get; set; }
    public bool IsAttackMonster { get; set; }
    public float RemainSeconds { get; set; }
    public List<Question> AttackQuestions { get; set; }
}
