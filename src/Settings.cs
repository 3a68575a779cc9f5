/// <summary>
/// Serializable audio and replay toggles, all on by default.
/// </summary>
[System.Serializable]
public class Settings
{
    public bool musicOn = true;
    public bool soundsOn = true;
    public bool replaysOn = true;
}
