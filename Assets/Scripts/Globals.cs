public class Globals {
    /// <summary>
    /// Must match the hard-coded 6 used throughout Board.
    /// </summary>
    public const int BOARD_SIZE = 6;
    public static string APPODEAL_KEY_ANDROID = "YOUR_APPODEAL_APP_KEY";
    public static string APPODEAL_KEY_IOS = string.Empty;
}
