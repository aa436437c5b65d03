/*
 * A single track strip of the shared width whose far end rises or falls with its angle. It removes
 * itself once the player is more than 5 units past its end and not standing on it.
 */
using UnityEngine;

public class Floor : PonyObj
{
    [SerializeField] private float angle;

    public static float width = .1f;
    public float xStart => transform.position.x;
    public float xEnd => xStart + width;
    public float heightStart => transform.position.y;
    /// <summary>
    /// The rise is tan(angle) × width: 45° gives 0.1 up, and -80° gives about 0.57 down.
    /// </summary>
    public float heightEnd => heightStart + Mathf.Tan(Mathf.Deg2Rad * Angle) * width;
    public float Angle
    {
        get
        {
            return angle;
        }
        set
        {
            // The clamp to ±80° keeps tan finite, so heightEnd stays bounded.
            angle = Mathf.Clamp(value, -80, 80);
        }
    }
    public Vector3 Direction => new(Mathf.Cos(Mathf.Deg2Rad * Angle), Mathf.Sin(Mathf.Deg2Rad * Angle), 0);

    protected override void Update()
    {
        if (Player.Instance.transform.position.x > xEnd + 5 && Player.Instance.currentFloor != this)
        {
            FloorManager.Remove(this);
            Kill();
        }
    }
    public bool ContainsPoint(float position)
    {
        // The bounds are strict, so a point exactly at a strip's start or end belongs to neither
        // strip.
        return xStart < position && xEnd > position;
    }
}
