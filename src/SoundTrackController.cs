using UnityEngine;

public class SoundTrackController : MonoBehaviour
{

    public AudioClip[] soundTracks;

    protected AudioSource audioSrc;

    // Start is called before the first frame update
    void Start()
    {
        audioSrc = GetComponent<AudioSource>();

    }

    // Update is called once per frame
    void Update()
    {
        // When nothing is playing, a random clip starts. The same track may repeat, and
        // soundTracks must not be empty.
        if (audioSrc != null)
        {
            if (!audioSrc.isPlaying)
            {
                audioSrc.clip = soundTracks[Random.Range(0, soundTracks.Length)];
                audioSrc.Play();
            }
        }
    }
}
