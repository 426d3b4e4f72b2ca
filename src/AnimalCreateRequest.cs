/// <summary>
/// Carries everything needed to place one pooled animal, and is consumed by AnimalCreator.Create.
/// Each constructor overload fills a different combination of optional groups: buff state, taming
/// values and a center axis. The setTamingFlag, buffType and checkAxis fields tell Create which of
/// those groups to apply. Fields that an overload does not take keep their default value of zero.
/// </summary>
public class AnimalCreateRequest {
    public AnimalType animalType;
    public UnityEngine.Vector3 position;
    public UnityEngine.Quaternion rotation;
    public float health;
    /// <summary>
    /// Set to true only by the overloads that take favorability and probability; when it is true,
    /// Create passes both values to SetTamingState.
    /// </summary>
    public bool setTamingFlag;
    public float favorability;
    public int probability;
    /// <summary>
    /// BuffType.None makes Create skip the buff controller reset, so buffLevel and buffPassedTime
    /// are ignored in that case.
    /// </summary>
    public BuffType buffType;
    public int buffLevel;
    public float buffPassedTime;
    public int lastTimeTick;
    /// <summary>
    /// When true, Create shifts position on x and z by the difference between centerAxis and the
    /// world's current centerAxis. Only the overloads that take a centerAxis argument set it.
    /// </summary>
    public bool checkAxis;
    public Vector3i centerAxis;
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        setTamingFlag = false;
        buffType = BuffType.None;
        lastTimeTick = timeTick;
        checkAxis = false;
    }
    /// <summary>
    /// Buff overload: the buff is restored with its level and elapsed time, and there is no taming
    /// and no axis shift.
    /// </summary>
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick , BuffType buffType , int buffLevel , float buffPassedTime ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        setTamingFlag = false;
        this.buffType = buffType;
        this.buffLevel = buffLevel;
        this.buffPassedTime = buffPassedTime;
        lastTimeTick = timeTick;
        checkAxis = false;
    }
    /// <summary>
    /// Same as the buff overload, plus an axis shift. With centerAxis (32,0,16) and a world
    /// centerAxis of (16,0,16), Create adds 16 to position.x and leaves z unchanged.
    /// </summary>
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick , BuffType buffType , int buffLevel , float buffPassedTime , Vector3i centerAxis ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        setTamingFlag = false;
        this.buffType = buffType;
        this.buffLevel = buffLevel;
        this.buffPassedTime = buffPassedTime;
        lastTimeTick = timeTick;
        checkAxis = true;
        this.centerAxis = centerAxis;
    }
    /// <summary>
    /// Taming overload: it sets setTamingFlag, and buffType is forced to None.
    /// </summary>
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick , float favorability , int probability ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        this.favorability = favorability;
        this.probability = probability;
        setTamingFlag = true;
        buffType = BuffType.None;
        lastTimeTick = timeTick;
        checkAxis = false;
    }
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick , float favorability , int probability , BuffType buffType , int buffLevel , float buffPassedTime ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        this.favorability = favorability;
        this.probability = probability;
        setTamingFlag = true;
        this.buffType = buffType;
        this.buffLevel = buffLevel;
        this.buffPassedTime = buffPassedTime;
        lastTimeTick = timeTick;
        checkAxis = false;
    }
    public AnimalCreateRequest(AnimalType type, UnityEngine.Vector3 pos, UnityEngine.Quaternion rotation, float health, int timeTick , float favorability , int probability , BuffType buffType , int buffLevel , float buffPassedTime , Vector3i centerAxis ) {
        animalType = type;
        position = pos;
        this.rotation = rotation;
        this.health = health;
        this.favorability = favorability;
        this.probability = probability;
        setTamingFlag = true;
        this.buffType = buffType;
        this.buffLevel = buffLevel;
        this.buffPassedTime = buffPassedTime;
        lastTimeTick = timeTick;
        checkAxis = true;
        this.centerAxis = centerAxis;
    }
}
