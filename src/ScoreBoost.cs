/*
 * Interactable that adds 10 seconds of Beaming, stacking with any active Beaming, which triples
 * score gain; it also plays the ding sound.
 */
using UnityEngine;

public class ScoreBoost : Interactable
{
    public override void Interact()
    {
        base.Interact();
        Player.ApplyEffect("Beaming", 10, true);
        AudioManager.PlaySFX("ding");
    }
}
