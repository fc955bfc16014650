using UnityEngine;

/// <summary>
/// Audio singleton: holds the game's sound clips and plays them on its own AudioSource.
/// </summary>
public class SoundHandler : MonoBehaviour
{
    public static SoundHandler self;

    public AudioClip clip_water_external;
    public AudioClip clip_gear_up;
    public AudioClip clip_gear_down;
    public AudioClip clip_stall;
    public AudioClip clip_touch;
    public AudioClip clip_crash;
    public AudioClip clip_crash_2;
    public AudioClip clip_button;
    public AudioClip clip_missionStart;
    public AudioClip clip_pop;
    public AudioClip clip_asplode;
    public AudioClip clip_typewriter;
    public AudioClip clip_spotlight;
    public AudioClip clip_bleep;

    void Awake()
    {
        self = this;
    }

    /// <summary>
    /// Plays a clip once at the given volume. The flag's meaning is unsettled and it is not used.
    /// </summary>
    public static void playClip(AudioClip clip, bool flag = true, float volume = 1f)
    {
        if (self != null && clip != null)
        {
            self.GetComponent<AudioSource>().PlayOneShot(clip, volume);
        }
    }
}
