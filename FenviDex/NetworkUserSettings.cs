/*
 * Carries the program's user settings as public fields of a message. Through NetworkMessage it
 * also includes the s, gid and version fields.
 */
namespace FenviDex
{
    public class NetworkUserSettings : NetworkMessage
    {
        public string Voicepack;
        public string HUD_Preset;
        public bool D3DOverlay;
        public int OverlayArchitecture;
        public int AutoArchitecture;
        public int RetryCount;
        public int SoundDevice;
        public bool SoundsPerKill;
        public bool PlaySounds;
        public bool SystemSounds;
        public bool BetaParticipate;
        public string LastVersion;
        public string OSVersion;
        public string OSArchitecture;
    }
}
