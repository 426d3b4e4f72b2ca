/// <summary>
/// The two ways an entity moves in the air: flying or gliding.
/// </summary>
public enum FlyType
{
    Fly,
    Glide,
}
