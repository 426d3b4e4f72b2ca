/*
 * Turns drag deltas into yaw and pitch for a camera holder transform. Start fixes the screen
 * density and applies the saved sensitivity level. SetSensitivity fills the per-axis degree rates
 * that UpdateRotate multiplies each drag delta by.
 */
using UnityEngine;

public class CameraController : MonoInstance<CameraController>
{
    /// <summary>
    /// Lerp factors picked by GlobalData.sensitivityLevel, which must be 0, 1 or 2.
    /// </summary>
    private float[] sensitivityLevel = { 0.0f, 0.5f, 1.0f };

    /// <summary>
    /// Largest change in degrees allowed on each axis in one UpdateRotate call.
    /// </summary>
    const float maxDeltaAngle = 10.0f;

    public Transform cameraHolder;
    public float rotateSensitivity_X;
    public float rotateSensitivity_Y;
    public float angleUpClamp = 60.0f;
    public float angleDownClamp = 60.0f;

    public Entity player;

    private float dpi;

    private static Vector2 minSensitivity = new Vector2(180.0f, 90.0f);
    private static Vector2 maxSensitivity = new Vector2(360.0f, 180.0f);

    private static bool useInchSensitivity = true;
    private static Vector2 minSensitivityInch = new Vector2(10f, 5f);
    private static Vector2 maxSensitivityInch = new Vector2(50f, 25f);

    void Start()
    {
        dpi = Screen.dpi;
        // Off Android a fixed 200 dpi replaces Screen.dpi.
        if(Application.platform != RuntimePlatform.Android )
            dpi = 200; //need when debug
        if (cameraHolder == null)
            cameraHolder = transform;

        SetSensitivity(sensitivityLevel[GlobalData.sensitivityLevel]);
    }

    public void SetSensitivity(float factor)
    {
        Vector2 factorTemp;
        if (useInchSensitivity)
        {
            // Gives degrees per inch of drag; a factor of 0.5 gives (30, 15).
            factorTemp = Vector2.Lerp(minSensitivityInch, maxSensitivityInch, factor);
        }
        else
        {
            factorTemp = Vector2.Lerp(minSensitivity, maxSensitivity, factor);
        }
        rotateSensitivity_X = factorTemp.x;
        rotateSensitivity_Y = factorTemp.y;
    }

    #region Update Rotate
    public void UpdateRotate(Vector2 deltaPos)
    {
        Vector2 factor;
        if (useInchSensitivity)
        {
            // Converts pixels to inches. For example, 100 px at 200 dpi is 0.5 inch, which times
            // 30 gives 15 degrees, and the clamp below cuts that to 10.
            factor = new Vector2(deltaPos.x / dpi, deltaPos.y / dpi);
        }
        else
        {
            factor = new Vector2(deltaPos.x / Screen.width, deltaPos.y / Screen.height);
        }

        float angleX = cameraHolder.eulerAngles.x;
        float angleY = cameraHolder.eulerAngles.y;
        float delaY = -factor.y * rotateSensitivity_Y;
        float delaX = factor.x * rotateSensitivity_X;
        if (GlobalData.reverseYAxis)
        {
            delaY = -delaY;
        }

        delaY = Mathf.Clamp(delaY, -maxDeltaAngle, maxDeltaAngle);
        delaX = Mathf.Clamp(delaX, -maxDeltaAngle, maxDeltaAngle);

        angleX += delaY;
        angleY += delaX;
        // eulerAngles reports pitch in 0..360, so it is moved into -180..180 before clamping. A
        // pitch of 345 becomes -15 and stays inside the limits instead of snapping to 60.
        while (angleX > 180.0f)
        {
            angleX -= 360.0f;
        }
        while (angleX < -180.0f)
        {
            angleX += 360.0f;
        }

        angleX = Mathf.Clamp(angleX, -angleUpClamp, angleDownClamp);

        // Roll is reset to zero on every call.
        cameraHolder.eulerAngles = new Vector3(angleX, angleY, 0);
        return;
    }
    #endregion
}
