using UnityEngine;

/// <summary>
/// Animates a fruit model of the scanner: plays the model's animation state named after its word.
/// </summary>
public class ModelAnim : MonoBehaviour
{
    /// <summary>
    /// Plays the state named modelName when the model's Animator has one; a model without an
    /// Animator stays still. An Animator without a controller gets the scanner's.
    /// </summary>
    public void init(string modelName)
    {
        Animator anim = GetComponentInChildren<Animator>();
        if (anim == null)
        {
            return;
        }

        if (anim.runtimeAnimatorController == null && WP9UICtrl.instance != null)
        {
            anim.runtimeAnimatorController = WP9UICtrl.instance.runtimeAnimatorController();
        }

        int state = Animator.StringToHash(modelName);
        if (anim.HasState(0, state))
        {
            anim.Play(modelName);
        }
    }
}
