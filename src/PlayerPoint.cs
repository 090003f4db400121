/*
 * A path waypoint asset holding movement, shooting and wave flags, a rotation, and a position
 * stored relative to its owning path. AwakeWaveSet collapses a wave set into one randomly chosen
 * wave; after that, pausing, resuming and hasEnemyWave act on that wave, and Destroy tears down
 * both wave objects and the asset itself.
 */
using UnityEngine;

public class PlayerPoint : ScriptableObject
{
	public bool rotationEnabled;
	public bool shootingEnabled;
	public bool moveToNextPoint;
	public bool waitForPreviousWave;
	public bool removePreviousWave;
	public bool reloadingEnabled = true;
	public bool startingPoint;
	public bool nativeSpeed;
	public bool cutScene;
	public bool waveStartSound;
	public Checkpoint checkpoint;
	public bool isCheckpoint;

	public PlayerPath container;
	public float velocityToNext = 2f;
	
	public bool positionAchieved;
	public EnemyWaveSet enemyWaveSet;
	public EnemyWave enemyWave;

	private int pause = 0;
	
	public Vector3 position = Vector3.zero;
	/// <summary>
	/// With a container, the stored field is an offset from the container's transform: with the
	/// container at (10,0,0), setting (12,0,0) stores (2,0,0), and reading returns (12,0,0).
	/// </summary>
	public UnityEngine.Vector3 Position {
		set {
			if(container == null)
				position = value;
			else
				position = value - container.gameObject.transform.position;
		}
		get {
			if(container == null)
				return position;
			else
				return container.gameObject.transform.position + position;
		}
	}
	public Quaternion rotation = Quaternion.identity;

	public void Destroy()
	{
		container = null;
		if(enemyWaveSet != null)
		{
			enemyWaveSet.Destroy ();
			enemyWaveSet = null;
		}
		if( enemyWave != null)
		{
			enemyWave.Destroy();
			enemyWave = null;
		}
		// Called with an argument, this resolves to the engine's static Destroy rather than this
		// method.
		Destroy (this);
	}
	// Use this for initialization
	public void Init () {
	
	}
	
	public void AwakeWaveSet()
	{
		if(enemyWaveSet != null && enemyWaveSet._waves != null && enemyWaveSet._waves.Count > 0)
		{
			// Integer Range excludes its maximum, so the index runs from 0 to Count-1; clearing
			// the set afterwards makes later calls do nothing.
			int randomWaveNumber = UnityEngine.Random.Range(0, enemyWaveSet._waves.Count);
			enemyWave = enemyWaveSet._waves[randomWaveNumber];
			enemyWaveSet = null;
		}
	}

	public PlayerPoint SetValues(Vector3 pos, float rot)
	{
		Position = pos;
		rotation = UnityEngine.Quaternion.Euler(new Vector3(0f, rot, 0));
		return this;
	}

	public void Pause(){
		pause++;
		if(enemyWave != null)
		{
			enemyWave.Pause();
		}
	}
	public void Resume(){
		pause--;
		if(enemyWave != null)
		{
			enemyWave.Resume();
		}
	}

	/// <summary>
	/// Copies the raw offset, and both copies refer to the same container, wave and wave set
	/// objects.
	/// </summary>
	public PlayerPoint Copy()
	{
		PlayerPoint copy = ScriptableObject.CreateInstance<PlayerPoint>();
		copy.position = position;
		copy.rotation = rotation;
		copy.rotationEnabled = rotationEnabled;
		copy.shootingEnabled = shootingEnabled;
		copy.moveToNextPoint = moveToNextPoint;
		copy.waitForPreviousWave = waitForPreviousWave;
		copy.removePreviousWave = removePreviousWave;
		copy.reloadingEnabled = reloadingEnabled;
		copy.startingPoint = startingPoint;
		copy.velocityToNext = velocityToNext;
		copy.nativeSpeed = nativeSpeed;
		copy.cutScene = cutScene;
		copy.waveStartSound = waveStartSound;
		copy.isCheckpoint = isCheckpoint;
		copy.container = container;
		copy.enemyWave = enemyWave;
		copy.enemyWaveSet = enemyWaveSet;
		return copy;
	}

	public bool hasEnemyWave()
	{
		return (enemyWave != null);
	}
}
