/*
 * Drives an item's Animator. On Start with autoPlay set, it unpauses, feeds a random float and
 * fires the creation-start trigger; callers can later fire that trigger again, pause or resume.
 * Every public method checks for a missing Animator and logs an error instead of throwing.
 */
using UnityEngine;

public class AnimationHelper : MonoBehaviour
{
    public Item item;
    public Animator animator;
    public bool autoPlay;
    /// <summary>
    /// Lets Pause and Unpause set their triggers only when the state actually changes.
    /// </summary>
    bool paused;

	void Start()
    {
        if (autoPlay)
        {
            Unpause();
            SetRandom();
            TriggerAnimation(CreationSource.Initial);
        }
	}

    public void TriggerAnimation(CreationSource source)
    {
        if (!item.kind.NeedAnimationTrigger())
            return;
        if (animator == null)
        {
            Debug.LogError("Warning! Animator is null for " + item.name);
            return;
        }
        
        animator.SetTrigger(source.GetAnimationTrigger());
    }

    public void SetRandom()
    {
        if (animator == null)
        {
            Debug.LogError("Warning! Animator is null for " + item.name);
            return;
        }

        animator.SetFloat("Random", Random.value);
    }

    public void Pause()
    {
        if (paused)
            return;
        if (animator == null)
        {
            Debug.LogError("Warning! Animator is null for " + item.name);
            return;
        }
        // Clears an Unpause trigger that is still set and not yet consumed, so it cannot fire
        // right after this pause.
        animator.ResetTrigger("Unpause");
        animator.SetTrigger("Pause");
        paused = true;
    }

    public void Unpause()
    {
        if (!paused)
            return;
        if (animator == null)
        {
            Debug.LogError("Warning! Animator is null for " + item.name);
            return;
        }
        animator.SetTrigger("Unpause");
        paused = false;
    }
}
