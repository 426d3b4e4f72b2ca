/// <summary>
/// Data for one item drop: position, item, amount and durability. checkAxis is true only when the
/// overload with centerAxis is used, which marks the position for a shift relative to centerAxis.
/// </summary>
public class FallObjectCreateRequest {
    public UnityEngine.Vector3 position;
    public int itemID;
    public int amount;
    public int durability;
    public bool checkAxis;
    public Vector3i centerAxis;
    public FallObjectCreateRequest(UnityEngine.Vector3 position, int itemID, int amount, int durability ) {
        this.position = position;
        this.itemID = itemID;
        this.amount = amount;
        this.durability = durability;
        checkAxis = false;
    }
    public FallObjectCreateRequest(UnityEngine.Vector3 position, int itemID, int amount, int durability , Vector3i centerAxis ) {
        this.position = position;
        this.itemID = itemID;
        this.amount = amount;
        this.durability = durability;
        checkAxis = true;
        this.centerAxis = centerAxis;
    }
}
