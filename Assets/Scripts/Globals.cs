/// <summary>
/// Shared settings; BOARD_SIZE sets the side of the square grid, used for board cells and bounds
/// checks.
/// </summary>
public class Globals {
    public const int BOARD_SIZE = 6;
    public static string APPODEAL_KEY_ANDROID = "YOUR_APPODEAL_APP_KEY";
    public static string APPODEAL_KEY_IOS = string.Empty;
}
