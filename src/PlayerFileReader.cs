/*
 * Loads per-level maximum health and damage from the Player text resource into static arrays. Any
 * failure is logged, and the method returns false.
 */
using System;
using System.Globalization;
using UnityEngine;

// The player's table by level (0..SkillManager.MAX_LEVEL): maximum health and bare-hand damage
public class PlayerFileReader
{
	private const string PLAYER_FILE_NAME = "Player";

	public static int[] maxHealth;

	public static float[] damage;

	public static bool SetPlayerAttribute()
	{
		try
		{
			string[] lines = (Resources.Load(PLAYER_FILE_NAME) as TextAsset).text.Trim().Split('\n');
			// Arrays hold one entry per data row, so a level at or above the data row count throws
			// and the load fails.
			maxHealth = new int[lines.Length - 1];
			damage = new float[lines.Length - 1];
			for (int i = 1; i < lines.Length; i++)
			{
				string[] cols = lines[i].Trim().Split(',');
				int level = Int32.Parse(cols[0]);
				maxHealth[level] = Int32.Parse(cols[1]);
				// Invariant culture keeps '.' as the decimal point whatever the device locale.
				damage[level] = Single.Parse(cols[2], CultureInfo.InvariantCulture);
			}
		}
		catch (Exception e)
		{
			Debug.LogError(e.Message + "\n" + e.StackTrace);
			return false;
		}
		return true;
	}
}
