/// <summary>
/// Sound contract that plays a default sound, one sound by tag, or several tags.
/// </summary>
public interface ISoundManager {
    void PlaySound();

    void PlaySound(string tag);

    void PlaySound(string[] tags);
}
