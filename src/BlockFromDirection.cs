// Where a neighbour lies, seen from a block: the order of BlockAdder's and BlockRemover's blockAdjacentOffset
// (Up y+1, Down y-1, Left x-1, Forward z+1, Right x+1, Back z-1).
public enum BlockFromDirection
{
	Up = 0,
	Down = 1,
	Left = 2,
	Forward = 3,
	Right = 4,
	Back = 5
}
