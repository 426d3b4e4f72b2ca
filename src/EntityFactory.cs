/// <summary>
/// Holds the entity templates in entityList. Awake sets each template's entityID to its array
/// index, so an ID is a position in entityList. Lookups, NBT-based creation and recycling all go
/// through a template or the entity itself.
/// </summary>
public class EntityFactory : MonoInstance<EntityFactory> {
    public Entity[] entityList;
    public EntityFactory() {
    }
    private void Awake() {
        base.Awake();
        for (int i = 0; (i < entityList.Length); i++) {
            entityList[i].entityID = i;
        }
    }
    public Entity GetEntityByID(int entityID ) {
        return entityList[entityID];
    }
    public void Recycle(Entity entity ) {
        entity.Recycle(false);
    }
    public void CreateEntityFromNbtCompound(LibNbt.Tags.NbtCompound entityCompound ) {
        // Reads the int tag "id" to pick the template, and then lets that template build the
        // entity from the compound. An ID outside the array range throws.
        int entityID = entityCompound.Get<LibNbt.Tags.NbtInt>("id").Value;
        GetEntityByID(entityID).Create(entityCompound);
    }
}
