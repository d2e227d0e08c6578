/// <summary>
/// The game's state flags. They are static, so they outlive a scene load and every screen polls them.
/// Buttons is the starting control mode.
/// </summary>
public class GamePlayValues {

    public static bool isGamePaused;
    public static bool islevelCompleted;
    public static bool isLevelFailed;

    public static bool isButtonsConrtol = true;
    public static bool isSteeringConrtol;
    public static bool isAccelerometerConrtol;
}
