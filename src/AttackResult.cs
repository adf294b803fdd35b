/*
 * Plain holder for one attack's outcome: flags and amounts set through public properties, with no
 * logic or checks of its own.
 */
using UnityEngine;

public class AttackResult
{
	public AttackResult ()
	{
	}

	public bool correct {set;get;}
	public bool need_update_quota {set;get;}
	public bool hexagon_owner_changed {set;get;}
	public bool has_props {set;get;}
	public int money {set;get;}
	public int exp {set;get;}
	public int level_up_data {set;get;}
	public int total_damage {set;get;}
	public int monster_id {set;get;}
	public int battle_type {set;get;}
	public int heal_value {set;get;}	
}
