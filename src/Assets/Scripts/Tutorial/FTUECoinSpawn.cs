using System;
using UnityEngine;
using SGF;

// class to hold allowing users to spawn coins of their choice in a given ftue location
[System.Serializable]
public class FTUECoinSpawn
{
	/// <summary>
	/// Null when no coin is assigned, so callers must check it before use.
	/// </summary>
	public Coin Coin
	{
		get
		{
			if(m_coin != null)
			{
				return m_coin;
			}

			return null;
		}
	}

	/// <summary>
	/// Position at which the coin is placed.
	/// </summary>
	public Vector3 SpawnPoint
	{
		get{ return m_spawn_point;}
	}

	[SerializeField]
	private Coin m_coin     = null;
	[SerializeField]
	private Vector3 m_spawn_point   = new Vector3(0, 0.0913f, 0);

	public FTUECoinSpawn(Coin coin, Vector3 spawn_point)
	{
		m_coin = coin;
		m_spawn_point = spawn_point;
	}


}
