using UnityEngine;

/// <summary>
/// Parking place of a level. The HUD clears isRotate when a level starts.
/// </summary>
public class Parking : MonoBehaviour {

    public static bool isRotate;
}
