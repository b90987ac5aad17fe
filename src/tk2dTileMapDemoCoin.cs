/*
 * Runs a coin's sprite animator only while its renderer is visible: the animator is switched off
 * in Awake and toggled by Unity's visibility callbacks. If no animator is assigned, an error is
 * logged and this component disables itself.
 */
using UnityEngine;

public class tk2dTileMapDemoCoin : MonoBehaviour
{
    public tk2dSpriteAnimator animator;

    void Awake()
    {
        if (animator == null)
        {
            Debug.LogError("Coin - Assign animator in the inspector before proceeding.");
            enabled = false;
        }
        else {
            animator.enabled = false; // optimization
        }
    }

    void OnBecameInvisible()
    {
        if (animator != null && animator.enabled)
            animator.enabled = false;
    }

    void OnBecameVisible()
    {
        if (animator != null && !animator.enabled)
            animator.enabled = true;
    }
}
