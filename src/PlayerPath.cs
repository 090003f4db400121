/*
 * Holds a serialized, ordered list of path points; on Awake each point turns its wave set into one
 * concrete wave, and on destruction every live point is destroyed and the list emptied.
 */
using System.Collections.Generic;
using UnityEngine;
public class PlayerPath : MonoBehaviour {
	[HideInInspector]
	[SerializeField]
    public bool startingPath;

	[HideInInspector]
	[SerializeField]
	public List<PlayerPoint> _points = new List<PlayerPoint>();

	public System.Collections.Generic.List<PlayerPoint> PlayerPoints { get { return _points; } }

	/// <summary>
	/// Keeps overwriting on each match, so it returns the last point with a wave, or null for an
	/// empty list or no waves.
	/// </summary>
	public PlayerPoint getLastEnemyWavePoint()
	{
		PlayerPoint playerPoint = null;
		foreach (PlayerPoint p in PlayerPoints) {
			if(p.hasEnemyWave()){
				playerPoint = p;
			}
		}
		
		return playerPoint;
	}
	
	private void Awake(){
		if(null != _points)
		{
			foreach(PlayerPoint p in _points)
			{
				p.AwakeWaveSet();
			}
		}
	}

	private void OnDestroy()
	{
		if(null != _points && _points.Count > 0)
		{
			foreach(PlayerPoint p in _points)
			{
				if(p)
				p.Destroy();
			}
			_points.Clear();
		}
	}
}
