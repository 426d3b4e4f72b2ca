/*
 * Sets up every biome listed in "Biome_Basic" from three tables. The ore and animal-group tables
 * are parsed first into lists. A list position is the row's order after the header, not its column
 * 0, and these positions are the indices the biome table refers to. Each biome row names
 * '#'-separated indices for animal groups, monster groups and ore generators. A biome is changed
 * only after its whole row parses, so a bad row leaves that biome untouched but keeps the biomes
 * applied before it.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class BiomeFileReader
{
    private const string BIOME_BASIC_FILE_NAME = "Biome_Basic";
    private const string BIOME_ANIMAL_GROUP_FILE_NAME = "Biome_AnimalGroup";
    private const string BIOME_ORE_DISTRIBUTION_FILE_NAME = "Biome_OreDistribution";

    public BiomeFileReader() { }

    /// <summary>
    /// Errors while loading the resources, such as a missing asset, are logged here and return
    /// false; parse errors are handled inside SetBiome.
    /// </summary>
    public static bool SetBiomeAttribute()
    {
        string[] biomeBasicLines = null;
        string[] biomeAnimalGroupLines = null;
        string[] biomeOreDistributionLines = null;

        try
        {
            biomeBasicLines = (Resources.Load(BIOME_BASIC_FILE_NAME) as TextAsset).text.Trim().Split('\n');
            biomeAnimalGroupLines = (Resources.Load(BIOME_ANIMAL_GROUP_FILE_NAME) as TextAsset).text.Trim().Split('\n');
            biomeOreDistributionLines = (Resources.Load(BIOME_ORE_DISTRIBUTION_FILE_NAME) as TextAsset).text.Trim().Split('\n');
        } catch(System.Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }

        return SetBiome(biomeBasicLines, biomeAnimalGroupLines, biomeOreDistributionLines);
    }

    /// <summary>
    /// Rows must have exactly six columns. Column 0 is not read, column 1 is the block type and
    /// columns 2-5 go to the generator. The first bad row logs and returns null, discarding the
    /// whole list.
    /// </summary>
    private static List<OreGenerator> ReadOreDistribution(string[] biomeOreDistributionLines)
    {
        List<OreGenerator> oreDistribution = new List<OreGenerator>();
        
        for (int i = 1; i < biomeOreDistributionLines.Length; ++i)
        {
            OreGenerator generator = null;
            try
            {
                string[] cols = biomeOreDistributionLines[i].Trim().Split(',');
                if (cols.Length != 6)
                {
                    throw new System.IO.IOException("Wrong data length");
                }

                // The block type passes through byte, so only the low eight bits of the parsed
                // value are kept.
                generator = new OreGenerator((BlockType)(byte)Int32.Parse(cols[1]),
                    Int32.Parse(cols[2]), Int32.Parse(cols[3]), Int32.Parse(cols[4]), 
                    Int32.Parse(cols[5]));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
                return null;
            }
            oreDistribution.Add(generator);
        }

        return oreDistribution;
    }

    /// <summary>
    /// Follows the same scheme as the ore reader, but with exactly five columns and columns 1-4
    /// passed to each entry; any bad row makes the result null.
    /// </summary>
    private static List<EntityGroupEntry> ReadAnimalGroup(string[] biomeAnimalGroupLines)
    {
        List<EntityGroupEntry> animalGroup = new List<EntityGroupEntry>();

        for (int i = 1; i < biomeAnimalGroupLines.Length; ++i)
        {
            EntityGroupEntry entity = null;
            try
            {

                string[] cols = biomeAnimalGroupLines[i].Trim().Split(',');
                if (cols.Length != 5)
                {
                    throw new System.InvalidOperationException("Wrong data length");
                }

                entity = new EntityGroupEntry(Int32.Parse(cols[1]), Int32.Parse(cols[2]),
                    Int32.Parse(cols[3]), Int32.Parse(cols[4]));
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
                return null;
            }
            animalGroup.Add(entity);
        }

        return animalGroup;
    }

    private static bool SetBiome(string[] biomeBasicLines, string[] biomeAnimalGroupLines, string[] biomeOreDistributionLines)
    {
        // A null from either reader means a row failed, so no biome is touched.
        List<OreGenerator> oreGenerators = ReadOreDistribution(biomeOreDistributionLines);
        if(oreGenerators == null)
        {
            return false;
        }
        List<EntityGroupEntry> entityGroups = ReadAnimalGroup(biomeAnimalGroupLines);
        if (entityGroups == null)
        {
            return false;
        }

        for (int i = 1; i < biomeBasicLines.Length; ++i)
        {
            int biomeId = -1;
            List<int> animalList = new List<int>();
            List<int> monsterList = new List<int>();
            List<int> distribution = new List<int>();
            string name = string.Empty;

            try
            {
                string[] cols = biomeBasicLines[i].Trim().Split(',');
                if (cols.Length != 5)
                {
                    throw new System.IO.IOException("Wrong data legnth");
                }

                biomeId = Int32.Parse(cols[0]);
                // Biomes already marked as initialized are skipped, so a second call does not add
                // spawn entries or ore generators twice.
                if (Biome.biomeList[biomeId].isInited)
                {
                    continue;
                }
                name = cols[1];

                if (!string.IsNullOrEmpty(cols[2]))
                {
                    // An animal column "0#2" selects the first and third animal-group rows.
                    // Indices outside the list throw and fail the whole call, and an empty column
                    // adds nothing.
                    string[] curs = cols[2].Split('#');
                    foreach (string s in curs)
                    {
                        int entity = Int32.Parse(s);
                        if (entity < 0 || entity >= entityGroups.Count)
                        {
                            throw new System.IndexOutOfRangeException();
                        }
                        animalList.Add(entity);
                    }
                }

                // Monster indices point into the same animal-group list as the animal column.
                if (!string.IsNullOrEmpty(cols[3]))
                {
                    string[] curs = cols[3].Split('#');
                    foreach (string s in curs)
                    {
                        int entity = Int32.Parse(s);
                        if (entity < 0 || entity >= entityGroups.Count)
                        {
                            throw new System.IndexOutOfRangeException();
                        }
                        monsterList.Add(entity);
                    }
                }

                // Ore indices point into the ore-generator list, with the same bounds check.
                if (!string.IsNullOrEmpty(cols[4]))
                {
                    string[] curs = cols[4].Split('#');
                    foreach (string s in curs)
                    {
                        int gen = Int32.Parse(s);
                        if (gen < 0 || gen >= oreGenerators.Count)
                        {
                            throw new System.IndexOutOfRangeException();
                        }
                        distribution.Add(gen);
                    }
                }
            }
            catch (System.Exception e)
            {
                Debug.LogError(e.Message + "\n" + e.StackTrace);
                return false;
            }

            // The same generator and group objects are shared by every biome whose row lists their
            // index.
            Biome.biomeList[biomeId].SetName(name);
            for(int j = 0; j < animalList.Count; ++j)
            {
                Biome.biomeList[biomeId].AddSpawnAnimal(entityGroups[animalList[j]]);
            }
            for (int j = 0; j < monsterList.Count; ++j)
            {
                Biome.biomeList[biomeId].AddSpawnMonster(entityGroups[monsterList[j]]);
            }
            for (int j = 0; j < distribution.Count; ++j)
            {
                Biome.biomeList[biomeId].AddOreGenerator(oreGenerators[distribution[j]]);
            }

            // Set only after all additions, so a flagged biome has its spawns and ores in place.
            Biome.biomeList[biomeId].isInited = true;
        }

        return true;
    }
}
