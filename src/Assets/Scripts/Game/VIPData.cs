/*
 * Holds one VIP level's settings as public fields, and ToString renders only its id and name.
 */
using System;
using UnityEngine;



public class VIPData {
	public int     id;
	public int     vip_points;
	public string  name;
	public string  icon;
	public int     daily_bonus;
	public int     piggy_bank;
	public float   coin_packages;
	public string  coin_packages_text;
	public string  upgrade_reward;
	public string  daily_quest;
	public string  wheel_bonus;
	public bool    bonus_coin;
	public string  bonus_coin_text;
	public bool    megapush_coin;
	public string  megapush_coin_text;
	public int     speed_express;


	/// <summary>
	/// For example, id 3 with name "Gold" gives "id: 3, name: Gold".
	/// </summary>
	public override string ToString() {
		return String.Format("id: {0}, name: {1}", id, name);
	}
}
