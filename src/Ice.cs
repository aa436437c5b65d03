/*
 * Interactable that applies a 2-second Iced effect, starts the pony's spin and plays the slip
 * sound.
 */
using UnityEngine;

public class Ice : Interactable
{
    public override void Interact()
    {
        base.Interact();
        Player.ApplyEffect("Iced", 2);
        Player.Instance.StartCoroutine(Player.Spin());
        AudioManager.PlaySFX("slip");
    }
}
