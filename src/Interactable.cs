/*
 * Base for the pickups and hazards the player touches: subclasses override Interact, and each
 * instance kills itself once the player is 5 units past it.
 */
using UnityEngine;

public class Interactable : PonyObj
{
    public Sprite icon;
    public Color iconColor;

    Collider2D trigger;

    protected override void Update()
    {
        if (Player.Instance.transform.position.x > transform.position.x + 5)
        {
            Kill();
        }
    }

    public virtual void Interact()
    {
        Debug.Log("interacting with " + ObjName);
    }

    public virtual void HitFloor(Floor f)
    {

    }
}
