/*
 * Checks that a world keeps its state across a return to the title and a new start, that a region
 * file whose chunk records are overwritten with junk still lets the world load by generating the
 * chunk again, and that RegionFile gives back each slot's LZ4-compressed NBT record after it is
 * reopened. The game tests save through BackToTitle, which runs the host before the next
 * StartWorld reads the world. The region test builds its records with Write and reads them back
 * with Read, without starting a game.
 */
using System;
using System.IO;
using LibNbt;
using LibNbt.Tags;
using LZ4Sharp;
using UnityEngine;
using Xunit;

public class SaveTests : GameRun
{
	//Digs a block of the stone layer above the bedrock, in the first column from the player east where it is solid
	static Vector3i DigDeepBlock(World world)
	{
		Vector3 spot = world.player.transform.position;
		// The player's position is local, so centerAxis is added to reach the world coordinates
		// that map and blockRemover use; the search starts at height 2.
		int x = Mathf.FloorToInt(spot.x) + world.centerAxis.x, y = 2, z = Mathf.FloorToInt(spot.z) + world.centerAxis.z;
		while (!world.map.GetBlock(x, y, z).IsSolid())
		{
			x++;
		}
		world.blockRemover.DigBlockAt(new Vector3i(x, y, z));
		Assert.Equal(BlockType.Air, world.map.GetBlockType(x, y, z));
		return new Vector3i(x, y, z);
	}

	void BackToTitle()
	{
		GameSceneController.instance.BackToTitle();
		// Runs the host after the request, so the switch to the title, and the save it makes,
		// finish before the caller goes on.
		Host.Run(-1);
	}

	[Fact]
	public void BackToTitleSavesAndTheNextStartReadsTheBlockThePlayerAndThePackageBack()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Vector3i dug = DigDeepBlock(world);
		world.player.transform.position += new Vector3(2f, 1f, 0f);
		// Kept in world coordinates, so the check after the restart does not depend on that run's
		// centerAxis.
		Vector3 saved = world.player.pos + world.centerAxis;
		world.itemPackage.AddItem(5, 7);
		// Leaves health below full, so the saved value differs from a fresh player's.
		world.player.OnDamage(DamageType.Fall, 3f, 0);
		float health = world.player.GetHealth();
		BackToTitle();

		world = StartWorld(new HostOptions { worldID = 0 });
		Assert.Equal(BlockType.Air, world.map.GetBlockType(dug.x, dug.y, dug.z));
		Assert.Equal(saved, world.player.pos + world.centerAxis);
		Assert.Equal(7, world.itemPackage.GetItemCount(5));
		Assert.Equal(health, world.player.GetHealth());
	}

	[Fact]
	public void ADamagedChunkRecordFailsToLoadAndTheChunkIsGeneratedAgain()
	{
		World world = StartWorld(new HostOptions { worldID = 0 });
		Vector3i dug = DigDeepBlock(world);
		BackToTitle();
		// Block coordinates are shifted by 9 to get the region, 512 blocks or 32 chunks of 16 per
		// file; x = 700 gives region 1, and x = -1 gives -1.
		string region = Path.Combine(dataPath, "World", "0", "Region", (dug.x >> 9) + "." + (dug.z >> 9) + ".region");
		byte[] data = File.ReadAllBytes(region);
		// Overwrites everything after the first 8192 bytes (32 × 32 slots of 8 bytes) with 7s,
		// keeping that part and damaging the records after it.
		Array.Fill(data, (byte)7, 32 * 32 * 8, data.Length - 32 * 32 * 8);
		File.WriteAllBytes(region, data);

		world = StartWorld(new HostOptions { worldID = 0 });
		Assert.True(world.isLoaded);
		// The chunk is generated again, so the dug block is back.
		Assert.NotEqual(BlockType.Air, world.map.GetBlockType(dug.x, dug.y, dug.z));
	}

	/// <summary>
	/// The same seed always gives the same bytes, so the expected data can be built again for
	/// comparison.
	/// </summary>
	static byte[] Blocks(int seed, int size)
	{
		byte[] blocks = new byte[size];
		new System.Random(seed).NextBytes(blocks);
		return blocks;
	}

	static void Write(RegionFile region, int x, int z, byte[] blocks)
	{
		NbtCompound chunk = new NbtCompound("chunk");
		chunk.Tags.Add(new NbtByteArray("blocks", blocks));
		MemoryStream stream = new MemoryStream();
		chunk.WriteTag(stream);
		// The serialized compound is compressed before it reaches the region, so the region stores
		// LZ4 data.
		byte[] data = LZ4CompressorFactory.CreateNew().Compress(stream.ToArray());
		region.Write(x, z, data, data.Length);
	}

	static byte[] Read(RegionFile region, int x, int z)
	{
		Stream stream = region.GetChunkDataInputStream(x, z);
		// ReadByte takes the tag type off the stream, so ReadTag starts after it; Read does no
		// decompression of its own, so the stream must yield plain NBT.
		Assert.Equal((int)NbtTagType.TAG_Compound, stream.ReadByte());
		NbtCompound chunk = new NbtCompound();
		chunk.ReadTag(stream);
		return chunk.Get<NbtByteArray>("blocks").Value;
	}

	[Fact]
	public void ARegionFileGivesBackTheLz4NbtRecordOfEachSlotAfterReopening()
	{
		string path = Directory.CreateDirectory(dataPath).FullName + "/0.0.region";
		RegionFile region = new RegionFile(path);
		Write(region, 3, 7, Blocks(1, 100));
		Write(region, 4, 7, Blocks(2, 100));
		// Writes slot (3, 7) again with a record 50 times larger, after slot (4, 7) was written,
		// and both must still read back.
		Write(region, 3, 7, Blocks(3, 5000));
		region.Close();

		region = new RegionFile(path);
		Assert.Equal(Blocks(3, 5000), Read(region, 3, 7));
		Assert.Equal(Blocks(2, 100), Read(region, 4, 7));
		Assert.True(region.IsChunkSaved(4, 7));
		// Slot (7, 3) was never written; it swaps the coordinates of a written slot, so x and z
		// mixed up would show here.
		Assert.False(region.IsChunkSaved(7, 3));
		Assert.Null(region.GetChunkDataInputStream(7, 3));
		region.Close();
	}
}
