/*
 * Static fields hold the chosen level and its running play state, which persist across scene
 * loads.
 */
using UnityEngine;

public static class CurrentLevel { 
	public static Level current;
    public static int levelNum;
    public static float score;
    public static int wheelNum;
    public static float hitCountdown;
    public static int starNum;
    public static int HP;
}
