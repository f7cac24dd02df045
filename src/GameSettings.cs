using System;

/// <summary>
/// Settings from the game server; the defaults ship in defaultSettings.json.
/// </summary>
[Serializable]
public class GameSettings
{
    public int showAdAfterFails;
}
