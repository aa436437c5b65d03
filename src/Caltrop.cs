/*
 * Interactable that cuts the player's current speed by 20% on contact and plays the ice sound.
 */
using UnityEngine;

public class Caltrop : Interactable
{
    public override void Interact()
    {
        base.Interact();
        Player.Instance.CurSpeed *= .8f;
        AudioManager.PlaySFX("ice");
    }
}
