// Saved as its int value in the entity data.
public enum BuffType
{
    None,
    Burning,
    Frozen,
    Sleep,
}
