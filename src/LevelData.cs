/*
 * Serializable counts for one level: colors, fish per group, black fish, and rocks.
 */
using System;

[Serializable]
public class LevelData
{
	public int NumberOfColors;
	public int NumberOfFishPerGroup;
	public int NumberOfBlackFish;
	public int NumberOfRocks;
}
