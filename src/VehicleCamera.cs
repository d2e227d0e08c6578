using UnityEngine;

/// <summary>
/// Camera that follows the vehicle. The HUD's camera button sets these values to its presets.
/// </summary>
public class VehicleCamera : MonoBehaviour {

    public float distance;
    public float height;
    public float Angle;
    public float yRotation;
}
