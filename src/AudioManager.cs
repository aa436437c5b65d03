/*
 * Plays one-shot sound effects by name. PlaySFX maps a short key to one of the serialized clips
 * and spawns a copy of the effect prefab under the manager. It plays the clip on that copy's
 * AudioSource, then starts a coroutine that destroys the copy once playback stops. The manager is
 * found on the StartCamera object the first time Instance is read.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    private static AudioManager instance;
    public static AudioManager Instance {
        get {
            if (instance == null) {
                // The found component is cached, and Unity's null check also treats a destroyed
                // manager as null, so it is looked up again after destruction.
                instance = GameObject.Find("StartCamera").GetComponent<AudioManager>();
            }
            return instance;
        }
    }

    [SerializeField] private AudioSource music;
    [SerializeField] private GameObject sfxPrefab;

    [SerializeField] private AudioClip bonk;
    [SerializeField] private AudioClip slip;
    [SerializeField] private AudioClip ice;
    [SerializeField] private AudioClip ding;
    [SerializeField] private AudioClip error;
    [SerializeField] private AudioClip speedup;
    [SerializeField] private AudioClip gak;
    void Start()
    {
        
    }

    public static void PlaySFX(string sfx)
    {
        AudioClip clip = null;
        // An unknown key leaves clip null, but a source is still spawned and played, and WatchClip
        // removes it once it reports not playing.
        switch (sfx)
        {
            case "bonk":
                clip = Instance.bonk;
                break;
            case "slip":
                clip = Instance.slip;
                break;
            case "ice":
                clip = Instance.ice;
                break;
            case "ding":
                clip = Instance.ding;
                break;
            case "error":
                clip = Instance.error;
                break;
            case "speed":
                clip = Instance.speedup;
                break;
            case "gak":
                clip = Instance.gak;
                break;

        }
        var src = Instantiate(Instance.sfxPrefab, Instance.transform).GetComponent<AudioSource>();
        // The slip clip plays at 70% of the prefab's volume, and every other key keeps the
        // prefab's volume.
        src.volume *= (sfx == "slip") ? 0.7f : 1f;
        src.clip = clip;
        src.Play();
        Instance.StartCoroutine(WatchClip(src));
    }

    static System.Collections.IEnumerator WatchClip(AudioSource src)
    {
        // Polls isPlaying every frame, so the spawned object lasts until its clip finishes; the
        // coroutine runs on the manager rather than on the spawned object.
        yield return new WaitUntil(() => !src.isPlaying);
        Destroy(src.gameObject);
    }
}
