/*
 * Base for killable game objects, with a name that falls back to the GameObject name and empty
 * lifecycle hooks for subclasses.
 */
using UnityEngine;
using UnityEngine.Events;

public class PonyObj : MonoBehaviour
{
    [SerializeField] string objName;
    public string ObjName
    {
        get
        {
            if (!string.IsNullOrEmpty(objName))
                return objName;

            return name;
        }
    }

    [HideInInspector] public bool slatedForDestruction;

    public UnityEvent killed = new();

    public virtual void Kill()
    {
        if (!slatedForDestruction)
        {
            slatedForDestruction = true;
            Destroy(gameObject);
        }
        // Fires on every call, even repeats.
        killed.Invoke();
    }

    public static bool IsNull(PonyObj obj)
    {
        // Destroy takes effect later, so the flag treats pending objects as gone.
        return obj == null || obj.slatedForDestruction;
    }

    protected virtual void Start() { }

    protected virtual void Update() { }

    protected virtual void FixedUpdate() { }
}
