using UnityEngine;
using System;

/// <summary>
/// Plays a letter's animation state on the Animator of this object (or a child) and reports the
/// end of each run to the caller.
/// </summary>
public class AnimationCtr : MonoBehaviour
{
    private Animator _animator;
    private string _stateName;
    private Action _onComplete;
    private bool _loop;
    private bool _playing;

    /// <summary>
    /// Plays the state named after the letter; onComplete runs when it ends, and again at the end
    /// of every run when loop is set. A new call replaces the previous one.
    /// </summary>
    public void playAnimation(string letter, Action onComplete, bool loop)
    {
        if (_animator == null)
        {
            _animator = GetComponentInChildren<Animator>();
        }

        _stateName = letter;
        _onComplete = onComplete;
        _loop = loop;
        _playing = true;

        if (_animator != null)
        {
            _animator.CrossFadeInFixedTime(letter, 0);
        }
    }

    void Update()
    {
        if (!_playing || _animator == null)
        {
            return;
        }

        AnimatorStateInfo info = _animator.GetCurrentAnimatorStateInfo(0);
        if (info.fullPathHash != Animator.StringToHash("Base Layer." + _stateName) || info.normalizedTime < 1.0f)
        {
            return;
        }

        // The callback may start the next animation itself, so the state is settled first.
        Action done = _onComplete;
        if (_loop)
        {
            _animator.CrossFadeInFixedTime(_stateName, 0);
        }
        else
        {
            _playing = false;
        }

        if (done != null)
        {
            done();
        }
    }
}
