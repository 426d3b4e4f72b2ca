/*
 * Applies hardness and experience from the "Block" table to the existing block definitions,
 * indexed by the id in column 0; column 1 is not read. Hardness is parsed with the invariant
 * culture. On the first bad row it logs and returns false, keeping the values from earlier rows.
 */
using UnityEngine;
using System;
using System.Globalization;

public class BlockFileReader
{
    private const string BLOCK_FILE_NAME = "Block";

    public BlockFileReader(){ }

    public static bool SetBlockAttribute()
    {
        try
        {
            string[] lines = (Resources.Load(BLOCK_FILE_NAME) as TextAsset).text.Trim().Split('\n');

            for(int i = 1; i < lines.Length; ++i)
            {
                string[] cols = lines[i].Trim().Split(',');
                
                int blockId = Int32.Parse(cols[0]);
                Block.blocks[blockId].blockProperty.SetHardness(Single.Parse(cols[2], CultureInfo.InvariantCulture));
                Block.blocks[blockId].blockProperty.SetExperience(Int32.Parse(cols[3]));
            }
        } catch (Exception e)
        {
            Debug.LogError(e.Message + "\n" + e.StackTrace);
            return false;
        }

        return true;
    }
}
