using UnityEngine;
using UnityEngine.SceneManagement;

public class BgMusicLoop : MonoBehaviour
{
    [SerializeField] AudioSource firstClip;

    private bool finishedFirstClip;

    AudioSource aSource;

    // Start is called before the first frame update
    void Start()
    {
        aSource = GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        // Plays this source once, on the first frame the intro clip is not playing; the flag stops
        // it from restarting.
        if (!firstClip.isPlaying && !finishedFirstClip) {
            aSource.Play();
            finishedFirstClip = true;
        }
    }
}
