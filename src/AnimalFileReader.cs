/*
 * Loads two tables into the running world: tamable animals from "Animal_Feeding" into the
 * tamed-entity manager, and dungeon portals from "Dungeon_Basic" into the portal controller. Both
 * skip the header row and split rows on commas. Both use '#' to separate list entries inside a
 * single column. Decimals are parsed with the invariant culture, so a '.' decimal point works in
 * any locale. Each loader logs and returns false on the first error, and rows stored before that
 * error stay in place.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class AnimalFileReader
{
    private const string DUNGEON_FILE_NAME = "Dungeon_Basic";
    private const string ANIMAL_FEEDING_FILE_NAME = "Animal_Feeding";

    public AnimalFileReader() { }

    public static bool SetAnimalAttribute()
    {
        // The && stops early: if the feeding data fails, the dungeon data is not read.
        return SetMountFeeding() && SetDungeon();
    }

    private static bool SetMountFeeding()
    {
        try
        {
            TamedEntityManager entityMgr = World.instance.tamedEntityManager;

            string[] lines = (Resources.Load(ANIMAL_FEEDING_FILE_NAME) as TextAsset).text.Trim().Split('\n');

            // Row i goes to slot i - 1 of entitiesCanBeTamed. Column 8 holds the money type and
            // column 7 the food ids, so "3#12" yields the food list [3, 12]. Every id must parse,
            // so an empty food column throws.
            for (int i = 1; i < lines.Length; ++i)
            {
                string[] cols = lines[i].Trim().Split(',');
                TamedEntity entity = new TamedEntity();
                entity.isUnlocked = false;

                entity.id = Int32.Parse(cols[0]);
                entity.moneyType = (MoneyType)Int32.Parse(cols[8]);
                entity.price = Int32.Parse(cols[1]);
                entity.summoningFavorability = Single.Parse(cols[2], CultureInfo.InvariantCulture);
                entity.maxSummoningFavorability = Int32.Parse(cols[3]);
                entity.summoningSucceedFavorability = Int32.Parse(cols[4]);
                entity.summoningFavorDec = Single.Parse(cols[5], CultureInfo.InvariantCulture);
                entity.summoningFavorDecPerMeter = Single.Parse(cols[6], CultureInfo.InvariantCulture);
                string[] items = cols[7].Trim().Split('#');
                List<int> foodList = new List<int>();
                foreach(string subCol in items)
                {
                    foodList.Add(Int32.Parse(subCol));
                }
                entity.feedController = new FeedController(entity, foodList);
                entityMgr.entitiesCanBeTamed[i - 1] = entity;
            }
        } catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }

        return true;
    }

    private static bool SetDungeon()
    {
        try
        {
            PortalController ctrl = World.instance.portalController;

            string[] lines = (Resources.Load(DUNGEON_FILE_NAME) as TextAsset).text.Trim().Split('\n');

            List<PortalInfo> dungeons = new List<PortalInfo>();
            // The list is handed to the controller while still empty and is filled by the loop
            // below.
            ctrl.SetDungeonList(dungeons);

            for (int i = 1; i < lines.Length; ++i)
            {
                string[] cols = lines[i].Trim().Split(',');
                                                                    
                DungeonInfo dungeonInfo = new DungeonInfo();

                dungeonInfo.biomeID = Int32.Parse(cols[1]);
                dungeonInfo.monsterID = Int32.Parse(cols[2]);
                dungeonInfo.levelLimit = Int32.Parse(cols[3]);
                
                // Commas already split the columns, so every '#' in the description column is
                // turned into a comma here.
                dungeonInfo.description = cols[9].Replace('#', ',');
                dungeonInfo.healthRadio = Single.Parse(cols[10], CultureInfo.InvariantCulture);
                dungeonInfo.damageRadio = Single.Parse(cols[11], CultureInfo.InvariantCulture);
                dungeonInfo.defenseRadio = Single.Parse(cols[12], CultureInfo.InvariantCulture);
                // Column 13 may be empty, which leaves the coin reward at -1.
                int rewards = -1;
                if (!string.IsNullOrEmpty(cols[13]))
                {
                    rewards = Int32.Parse(cols[13]);
                }
                dungeonInfo.coinRewards = rewards;

                // Ids in column 5 pair by position with quantities in column 6: "3#7" with "2#1"
                // gives (3, 2) and (7, 1). Unequal counts throw. An empty column still yields one
                // empty entry that fails to parse, so each dungeon needs at least one consumable.
                string[] consumableItemIds = cols[5].Trim().Split('#');
                string[] consumableItemQuantities = cols[6].Trim().Split('#');
                if(consumableItemIds.Length != consumableItemQuantities.Length)
                {
                    throw new Exception("Dungeon consumable array length not match");
                }
                List<DungeonInfo.ItemUnion> consumableItems = new List<DungeonInfo.ItemUnion>();
                for (int j = 0; j < consumableItemIds.Length; ++j)
                {
                    consumableItems.Add(new DungeonInfo.ItemUnion(Int32.Parse(consumableItemIds[j]),
                        Int32.Parse(consumableItemQuantities[j])));
                }
                dungeonInfo.consumableItems = consumableItems;

                string[] dropoutItemIds = cols[7].Trim().Split('#');
                string[] dropoutItemProbs = cols[8].Trim().Split('#');
                if (dropoutItemIds.Length != dropoutItemProbs.Length)
                {
                    throw new Exception("Dungeon dropout array length not match");
                }
                List<DropoutUnion> dropoutItems = new List<DropoutUnion>();
                // Keeps each dropout id once, in first-seen order: ids "5#9#5" give [5, 9], while
                // dropoutItems keeps all three pairs.
                List<int> uniqueDropoutItemIDs = new List<int>();
                for (int j = 0; j < dropoutItemIds.Length; ++j)
                {
                    int id = Int32.Parse(dropoutItemIds[j]);
                    dropoutItems.Add(new DropoutUnion(id, 
                        Int32.Parse(dropoutItemProbs[j])));
                    if (!uniqueDropoutItemIDs.Contains(id))
                    {
                        uniqueDropoutItemIDs.Add(id);
                    }
                }
                dungeonInfo.dropoutItems = dropoutItems;
                dungeonInfo.uniqueDropoutItemIDs = uniqueDropoutItemIDs;

                // Column 0 becomes the portal name; 25 is only the builder's starting capacity,
                // not a length limit. Column 4 is not read.
                dungeons.Add(new DungeonPortalInfo(new StringBuilder(cols[0], 25), dungeonInfo));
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
