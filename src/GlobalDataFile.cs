/*
 * Keeps the shared progress in one NBT compound file in persistentDataPath. Init loads it, or,
 * when there is no file, writes the current values at once. Loading reads GlobalData.drawingArray
 * and achievementManager, so both must be set first. Each array is copied only up to the shorter
 * of file and memory, so a file written with different counts loads partially. SaveData rewrites
 * the whole file.
 */
using System.IO;
using LibNbt;
using LibNbt.Tags;
using UnityEngine;

//Global progress that all worlds share: money, unlocked drawings and mounts, achievement counts
public class GlobalDataFile
{
	private const string FILE_NAME = "GlobalData.dat";

	private static string FilePath
	{
		get { return Path.Combine(Application.persistentDataPath, FILE_NAME); }
	}

	public static void Init()
	{
		if (!File.Exists(FilePath))
		{
			SaveData();
			return;
		}

		using (FileStream stream = File.OpenRead(FilePath))
		{
			NbtCompound data = new NbtCompound();
			// The first byte is the tag type; a file that does not start with a compound is logged
			// and leaves GlobalData untouched.
			if (stream.ReadByte() != (int)NbtTagType.TAG_Compound)
			{
				Debug.LogError("Global data is damaged: " + FilePath);
				return;
			}
			// ReadTag reads the compound from after the type byte consumed above.
			data.ReadTag(stream);

			GlobalData.coins = data.Get<NbtInt>("coins").Value;
			GlobalData.gems = data.Get<NbtInt>("gems").Value;
			byte[] drawings = data.Get<NbtByteArray>("drawings").Value;
			for (int i = 0; i < drawings.Length && i < GlobalData.drawingArray.Length; ++i)
			{
				// A nonzero byte means unlocked.
				GlobalData.drawingArray[i].SetUnlockState(drawings[i] != 0);
			}
			byte[] mounts = data.Get<NbtByteArray>("mounts").Value;
			for (int i = 0; i < mounts.Length && i < GlobalData.mountUnlockArray.Length; ++i)
			{
				GlobalData.mountUnlockArray[i] = mounts[i] != 0;
			}
			NbtList achievements = data.Get<NbtList>("achievements");
			Achievement[] achievementArray = GlobalData.achievementManager.achievementArray;
			for (int i = 0; i < achievements.Tags.Count && i < achievementArray.Length; ++i)
			{
				// Empty slots are skipped; SaveData writes 0 for them, so indexes keep matching
				// the array.
				if (achievementArray[i] != null)
				{
					achievementArray[i].count = achievements.Get<NbtInt>(i).Value;
				}
			}
		}
	}

	public static void SaveData()
	{
		NbtCompound data = new NbtCompound("global");
		data.Tags.Add(new NbtInt("coins", GlobalData.coins));
		data.Tags.Add(new NbtInt("gems", GlobalData.gems));
		byte[] drawings = new byte[GlobalData.drawingArray.Length];
		for (int i = 0; i < drawings.Length; ++i)
		{
			drawings[i] = (byte)(GlobalData.drawingArray[i].isUnlocked ? 1 : 0);
		}
		data.Tags.Add(new NbtByteArray("drawings", drawings));
		byte[] mounts = new byte[GlobalData.mountUnlockArray.Length];
		for (int i = 0; i < mounts.Length; ++i)
		{
			mounts[i] = (byte)(GlobalData.mountUnlockArray[i] ? 1 : 0);
		}
		data.Tags.Add(new NbtByteArray("mounts", mounts));
		// An int list with unnamed entries, one per achievement slot.
		NbtList achievements = new NbtList("achievements", new NbtTag[0], NbtTagType.TAG_Int);
		foreach (Achievement achievement in GlobalData.achievementManager.achievementArray)
		{
			achievements.Tags.Add(new NbtInt(null, achievement == null ? 0 : achievement.count));
		}
		data.Tags.Add(achievements);

		// File.Create replaces any existing file.
		using (FileStream stream = File.Create(FilePath))
		{
			data.WriteTag(stream);
		}
	}
}
