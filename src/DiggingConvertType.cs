// What a block becomes when a neighbour is dug away (Block.ConvertAfterDiggingAround).
public enum DiggingConvertType
{
	None,
	Air
}
