/*
 * Holds the level table that SequenceLoader.LoadXML fills, indexed from zero.
 */
using UnityEngine;

public static class LevelInfo {
    public static Level[] levels;
}
