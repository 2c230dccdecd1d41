/*
 * Holds one level's ordered target numbers with a matching speed for each, plus its stored code,
 * stars, score and unlock flag, and hands the targets out one at a time through a cursor that Init
 * rewinds to the start.
 */
using UnityEngine;


public class Level
{
	bool unlocked;
	
	int[] targets;	// in this level, question numbers
	float[] speeds;
	int stars;	// number of stars earned
	int score;  // score earned
	int code; 
	int index;
	public float currentSpeed;
	
	public Level (int[] targets, float[] speeds, int code, int stars, int score, bool unlocked)
	{
		this.targets = targets;
		this.speeds = speeds;
		this.code = code;
		this.stars = stars;
		this.score = score;
		this.unlocked = unlocked;
		index = 0;
	}
	
	public int[] Targets
	{
		get{ return targets; }
	}

	public float[] Speeds
	{
		get {return speeds; }
	}
	
	public int Code{
		get{ return code; }
	}
	
	public int Stars
	{
		get{ return stars; }
	}
	
	public int Score
	{
		get { return score; }
	}
	
	public bool Unlocked
	{
		get{ return unlocked; }
	}
	
	public void Init()
	{
		index = 0;
	}
	
	/// <summary>
	/// Returns the target at the cursor and copies the speed at the same position into
	/// currentSpeed, so speeds needs at least as many entries as targets. After all targets are
	/// used it logs an error and returns 0; with three targets, the fourth call returns 0.
	/// </summary>
	public int GetTarget()
	{
		int result = 0;
		if(index < targets.Length)
		{
			result = targets[index];
			currentSpeed = speeds[index];
			index++;
			Const.Log ("Level: Get target " + index + ", then increment index");
		}
		else
			Debug.LogError("There is no target any more in this level");
		return result;
	}
	
	public bool HasFinished()
	{
		bool result = false;
		if(index >= targets.Length)
			result = true;
		return	result;

	}
	
}
