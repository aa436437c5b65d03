/*
 * Interactable that applies a 3-second Goop effect, which halves the player's speed, and plays the
 * gak sound.
 */
using UnityEngine;

public class Goop : Interactable
{
    public override void Interact()
    {
        base.Interact();
        Player.ApplyEffect("Goop", 3);
        AudioManager.PlaySFX("gak");
    }
}
