/*
 * Builds the global achievement manager from the "Achievement" text resource. The resource is a
 * comma-separated table whose first row is a header. Each later row becomes one achievement
 * object, chosen by its type column. The finished manager is stored in GlobalData only after every
 * row has parsed, so a failure leaves the global unset and a later call tries again.
 */
using System;
using UnityEngine;

public class AchievementFileReader
{
    private const string ACHIEVEMENT_FILE_NAME = "Achievement";

    public AchievementFileReader() { }

    /// <summary>
    /// Returns true at once when a manager already exists. On any load or parse error it logs the
    /// message and stack trace and returns false.
    /// </summary>
    public static bool SetAchievementAttribute()
    {
        if (GlobalData.achievementManager != null)
        {
            return true;
        }

        try
        {
            // The whole text is upper-cased before splitting, so names and descriptions reach the
            // achievements in capitals.
            string[] lines = (Resources.Load(ACHIEVEMENT_FILE_NAME) as TextAsset).text.Trim().ToUpper().Split('\n');

            // Sized as the line count minus the header row; row i fills slot i - 1. Columns 4-6
            // are reward quantities, 7-9 reward money types and 10-12 chip values, matched by
            // position.
            AchievementManager newMgr = new AchievementManager(lines.Length - 1);
            for(int i = 1; i < lines.Length; ++i)
            {
                string[] cols = lines[i].Trim().Split(',');

                string name = cols[0];
                int type = Int32.Parse(cols[1]);
                string description = cols[2];
                int id = Int32.Parse(cols[3]);

                int[] rewardQuantity = new int[3];
                for (int j = 0; j < 3; ++j)
                {
                    rewardQuantity[j] = Int32.Parse(cols[j + 4]);
                }

                MoneyType[] rewardType = new MoneyType[3];
                for (int j = 0; j < 3; ++j)
                {
                    rewardType[j] = (MoneyType)Int32.Parse(cols[j + 7]);
                }

                int[] chip = new int[3];
                for(int j = 0; j < 3; ++j)
                {
                    chip[j] = Int32.Parse(cols[j + 10]);
                }

                if (type == (int)AchievementType.Fabricate)
                {
                    newMgr.achievementArray[i - 1] = new AchievementFabricate(name, description, id, rewardQuantity, rewardType, chip);
                } else if(type == (int)AchievementType.BlockBreak)
                {
                    newMgr.achievementArray[i - 1] = new AchievementBlockBreak(name, description, id, rewardQuantity, rewardType, chip);
                } else if(type == (int)AchievementType.MonsterKill)
                {
                    newMgr.achievementArray[i - 1] = new AchievementKill(name, description, id, rewardQuantity, rewardType, chip);
                }
            }
            GlobalData.achievementManager = newMgr;
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }

        return true;
    }
}
