/// <summary>
/// State kept across scenes: the settings in force, their version and the losses since the last ad.
/// </summary>
public static class GameInfo
{
    public static GameSettings Settings;
    public static long SettingsVersion;
    public static int TimesLost;
}
