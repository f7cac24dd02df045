using System;

/// <summary>
/// What ServerConnection sends to the game server, and the startup answer.
/// </summary>
public static class Messages
{
    [Serializable]
    public class Startup
    {
        public long version;
    }

    [Serializable]
    public class StartupResult
    {
        public long settingsVersion;
        public GameSettings settings;
    }

    [Serializable]
    public class TrackAd
    {
        public string network;
        public string place;
    }

    [Serializable]
    public class TrackScore
    {
        public int score;
    }
}
