/*
 * Interactable that adds 9 to the player's current speed and plays the speed sound.
 */
using UnityEngine;

public class SpeedBoost : Interactable
{
    public override void Interact()
    {
        base.Interact();
        Player.Instance.CurSpeed += 9;
        AudioManager.PlaySFX("speed");
    }
}
