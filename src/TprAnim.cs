/*
 * Plays a letter's animator state together with the matching clip from Resources/Audio/Letter, and
 * replays both each time the state finishes, until the object is disabled. showAnimation stores
 * the state name and starts playback, and Update then watches layer 0 for the end of that state.
 */
using UnityEngine;
using BRIBEZA.Tools;

public class TprAnim : MonoBehaviour
{
    Animator anim;
    string animationName;
    bool _animStart = false;


    void Start()
    {
        anim = this.gameObject.GetComponent<Animator>();
    }

    void OnDisable()
    {
        _animStart = false;
    }

    /// <summary>
    /// The letter is used both as the animator state name and as the audio file name, so both must
    /// exist under the same name.
    /// </summary>
    public void showAnimation(string letter)
    {
        animationName = letter;
        playAnimation();
    }

    void Update()
    {
        if (_animStart && anim != null)
        {
            AnimatorStateInfo animatorStateInfo = anim.GetCurrentAnimatorStateInfo(0);

            // Only the state named after the letter counts, so while layer 0 is in any other state
            // the loop just waits.
            if (animatorStateInfo.fullPathHash == Animator.StringToHash(string.Format("Base Layer.{0}", animationName)))
            {
                // A normalizedTime of 1 or more means one full pass has ended, and replaying
                // restarts the sound as well.
                if (animatorStateInfo.normalizedTime >= 1.0f)
                {
                    Debug.Log("动画长度，" + animatorStateInfo.length);
                    _animStart = false;
                    playAnimation();
                }
            }
        }
    }

    void playAnimation()
    {
        // Covers a call that arrives before Start has run, such as showAnimation right after the
        // object is activated.
        if (anim == null)
        {
            anim = this.gameObject.GetComponent<Animator>();
        }
        _animStart = true;
        playSound();
        anim.CrossFadeInFixedTime(animationName, 0);
    }

    AudioSource _audioSource;

    void playSound()
    {
        if (_audioSource == null)
        {
            _audioSource = this.gameObject.AddComponent<AudioSource>();
        }
        string path = string.Format("Audio/Letter/{0}", animationName);
        _audioSource.clip = Resources.Load<AudioClip>(path);
        _audioSource.Play();
    }
}
