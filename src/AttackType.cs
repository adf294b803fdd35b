namespace Valderix.Models {
	// The fight kind kept in AttackResult.battle_type: the values of AttackManager.BATTLE_TYPE, healing being a train.
	public enum AttackType {
		ATTACK = (int)AttackManager.BATTLE_TYPE.ATTACK,
		HEAL = (int)AttackManager.BATTLE_TYPE.TRAIN,
	}
}
