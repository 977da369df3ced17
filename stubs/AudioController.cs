// Stand-in for the AudioController audio asset (a sound device): it keeps the music, mute and
// enable state the scripts set and plays nothing.
public static class AudioController
{
    public static string CurrentMusic;
    public static bool SoundMuted;
    public static bool MusicEnabled = true;
    public static bool MusicPaused;

    public static void Play(string audioID) { }

    public static void Play(string audioID, float volume, float delay = 0) { }

    public static void PlayMusic(string audioID) { PlayMusic(audioID, 1f, 0f, 0f); }

    public static void PlayMusic(string audioID, float volume, float delay, float startTime)
    {
        CurrentMusic = audioID;
        MusicPaused = false;
    }

    public static void PauseMusic() { MusicPaused = true; }

    public static void MuteSound(bool mute) { SoundMuted = mute; }

    public static void EnableMusic(bool enable) { MusicEnabled = enable; }
}
