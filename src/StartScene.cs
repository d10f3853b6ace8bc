/*
 * Plays an intro clip whenever the object is enabled and loads the "WP2" scene when the clip ends.
 * Meanwhile it shows the elapsed seconds in a text field every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartScene : MonoBehaviour
{
    public AudioSource audioSource;

    public Text _timeText;

    void Start()
    {
        
    }
	
    void OnEnable()
    {
        playSound();
    }

    private float _time;

    void Update()
    {
        _time += Time.deltaTime;

        _timeText.text = _time.ToString();
    }
	
    void playSound()
    {
        // With no AudioSource the scene moves on at once; with a source but no clip, nothing is
        // scheduled and the scene stays.
        if (audioSource != null)
        {
            if (audioSource.clip != null)
            {
                audioSource.Play();
                // The delay equals the clip length, so the scene switch comes as playback
                // finishes.
                Invoke("toNextScene", audioSource.clip.length);
            }
        }
        else
        {
            toNextScene();
        }
    }
	
    void toNextScene()
    {
        Debug.Log("To Next scene");
        MWTool.loadSceneAsync("WP2");
    }
}
