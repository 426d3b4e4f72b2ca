/// <summary>
/// Tracks the player's food level, saturation and exhaustion. AddFoodExhuastion accumulates
/// exhaustion up to 40. Each Update that sees more than 4 spends 4 and drains one saturation point,
/// or one food level once saturation is 0. At food 0 a shared timer deals 1 hunger damage per tick;
/// at food 18 or more it heals 1 per tick while the player is not at full health. Food starts at
/// maxFoodLevel with saturation 5.
/// </summary>
public class HungerController : UnityEngine.MonoBehaviour {
    private const int RECOVERY_FOOD_LEVEL = 18;
    private const float MAX_FOOD_EXHUASTION = 40f;
    private const float INITIAL_FOOD_SATURATION = 5f;
    public NewUIPlayerStatus uiPlayerStatus;
    public EntityPlayer player;
    public int maxFoodLevel = 20;
    private int foodLevel;
    private float foodSaturationLevel;
    /// <summary>
    /// Used for both hunger damage and recovery, and restarted when food reaches 0 or rises into
    /// the recovery band.
    /// </summary>
    private Regulator foodTickTimer;
    private float foodExhuastionLevel;
    public HungerController() {
    }
    public int GetFoodLevel() {
        return foodLevel;
    }
    public float GetFoodSaturationLevel() {
        return foodSaturationLevel;
    }
    public float GetFoodExhuastionLevel() {
        return foodExhuastionLevel;
    }
    private void Awake() {
        foodLevel = maxFoodLevel;
        foodSaturationLevel = INITIAL_FOOD_SATURATION;
        foodTickTimer = new Regulator(4f);
        foodExhuastionLevel = 0f;
    }
    /// <summary>
    /// Loads saved values without touching the UI; Init pushes the food level to the UI.
    /// </summary>
    public void Reset(int foodLevel , float foodSaturationLevel , float foodExhuastionLevel ) {
        this.foodLevel = foodLevel;
        this.foodSaturationLevel = foodSaturationLevel;
        this.foodExhuastionLevel = foodExhuastionLevel;
    }
    public void Init() {
        uiPlayerStatus.SetFoodLevel(foodLevel);
    }
    private void Update() {
        if (!(player.IsDead)) {
            // At most one step of 4 per frame, so exhaustion at 40 needs 9 frames to fall to 4,
            // where it stops.
            if (foodExhuastionLevel > 4f) {
                foodExhuastionLevel -= 4f;
                if (foodSaturationLevel > 0f) {
                    foodSaturationLevel = UnityEngine.Mathf.Max((foodSaturationLevel - 1f), 0f);
                }
                else {
                    int previousFoodLevel = foodLevel;
                    foodLevel = UnityEngine.Mathf.Max((foodLevel - 1), 0);
                    // The UI is updated only when food actually dropped, meaning it was not
                    // already 0.
                    if (previousFoodLevel != 0) {
                        uiPlayerStatus.SetFoodLevel(foodLevel);
                        if (foodLevel == 0) {
                            foodTickTimer.Reset();
                        }
                    }
                }
            }
            if (foodLevel <= 0) {
                foodLevel = 0;
                if (foodTickTimer.IsReady(UnityEngine.Time.deltaTime)) {
                    player.OnDamage(DamageType.Hunger, 1f);
                }
            }
            else if (foodLevel >= RECOVERY_FOOD_LEVEL && !player.IsFullHealth && foodTickTimer.IsReady(UnityEngine.Time.deltaTime)) {
                player.OnRecovery(1f);
                player.OnActionComplete(PlayerAction.Recovery, 1f);
            }
        }
    }
    public void AddFoodExhuastion(float exhuastionAmount ) {
        // Amounts below 0.001 are ignored, and so are negative ones.
        if (exhuastionAmount >= 0.001f) {
            foodExhuastionLevel = UnityEngine.Mathf.Min((foodExhuastionLevel + exhuastionAmount), MAX_FOOD_EXHUASTION);
        }
    }
    public void OnRecovery(int foodLevelAmount , float foodSaturationAmount ) {
        if (foodLevelAmount >= 0 && foodSaturationAmount >= 0f) {
            int previousFoodLevel = foodLevel;
            foodLevel = UnityEngine.Mathf.Min((foodLevel + foodLevelAmount), maxFoodLevel);
            // Saturation is capped at the new food level. For example, food 10 + 4 = 14 and
            // saturation 5 + 12 = 17 give a saturation of 14.
            foodSaturationLevel = UnityEngine.Mathf.Min((foodSaturationLevel + foodSaturationAmount), foodLevel);
            uiPlayerStatus.SetFoodLevel(foodLevel);
            // The timer restarts only when food crosses from below 18 to 18 or more.
            if (previousFoodLevel < RECOVERY_FOOD_LEVEL && foodLevel >= RECOVERY_FOOD_LEVEL) {
                foodTickTimer.Reset();
            }
        }
    }
    /// <summary>
    /// Restores food to the maximum and saturation to 5, but leaves exhaustion as it is, unlike
    /// Reset.
    /// </summary>
    public void OnRecoveryAll() {
        foodLevel = maxFoodLevel;
        foodSaturationLevel = INITIAL_FOOD_SATURATION;
        uiPlayerStatus.SetFoodLevel(foodLevel);
    }
}
