/// <summary>
/// Loads all startup tables in a fixed order: biomes, player, shop, blocks, missions, then animals.
/// It returns false at the first reader that fails, so later tables are not read.
/// </summary>
public class DataReader
{
    public DataReader() { }

    public static bool ReadInitialData()
    {
        if (!BiomeFileReader.SetBiomeAttribute())
        {
            return false;
        }

        if (!PlayerFileReader.SetPlayerAttribute())
        {
            return false;
        }

        if (!ShopFileReader.SetShopAttribute())
        {
            return false;
        }
        
        if (!BlockFileReader.SetBlockAttribute())
        {
            return false;
        }

        if (!MissionFileReader.SetMissionAttribute())
        {
            return false;
        }

        if (!AnimalFileReader.SetAnimalAttribute())
        {
            return false;
        }

        return true;
    }

}
