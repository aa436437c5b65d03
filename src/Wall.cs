/*
 * Interactable boulder that ends the game on contact, plays the bonk sound and requests the swirl
 * overlay.
 */
using UnityEngine;

public class Wall : Interactable
{
    public override void Interact()
    {
        base.Interact();
        GameController.EndGame("Ouch, you hit a boulder.");
        AudioManager.PlaySFX("bonk");
        Player.ActivateOverlay("swirl", true);
    }
}
