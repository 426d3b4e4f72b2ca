/// <summary>
/// Pairs an id with an optional entity; a null entity marks a block.
/// </summary>
public class BlockEntityUnion
{
	public int id;

	public Entity entity;

	public BlockEntityUnion(int id, Entity entity)
	{
		this.id = id;
		this.entity = entity;
	}

	public bool IsBlock()
	{
		return entity == null;
	}
}
