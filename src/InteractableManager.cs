/*
 * Spawns weighted-random interactables ahead of the track. Once the track edge passes 200, it
 * makes one attempt for every 200 units the edge advances (1000 / frequency). InitTotal gives each
 * prefab a half-open range [start, end) sized by its weight, and a roll in [0, total) picks the
 * prefab whose range holds it. The new object is placed ahead of the edge at a speed-dependent
 * distance, near the player's altitude, and gets an upcoming-icon marker.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class InteractableManager : MonoBehaviour
{
    private static InteractableManager instance;
    public static InteractableManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("World/Interactables").GetComponent<InteractableManager>();
            }
            return instance;
        }
    }

    [Serializable]
    public class IntPrefab
    {
        public GameObject prefab;

        public string prefabName => prefab.name;
        public int weight;

        [HideInInspector]
        public int start;
        [HideInInspector]
        public int end;
    }

    public List<IntPrefab> prefabs;
    static int total;

    float frequency = 5;

    [SerializeField] private Transform container;

    float Edge => FloorManager.CurrentEdge;

    float lastAttemptMade;

    // Start is called before the first frame update
    void Start()
    {
        InitTotal();
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameController.GoodToGo)
        {
            return;
        }
        if (Edge > 200 && Edge >= lastAttemptMade + 1000 / frequency)
        {
            AttemptCreatingObj();
        }
    }

    void InitTotal()
    {
        total = 0;
        // For example, weights 3, 1 and 2 give the ranges [0,3), [3,4) and [4,6), with a total of
        // 6; a prefab of weight 0 gets an empty range and is never picked.
        for (int i = 0; i < prefabs.Count; i++)
        {
            IntPrefab curr = prefabs[i];
            curr.start = total;
            total += curr.weight;
            curr.end = total;
        }
    }
    float VerticalRange => 20;
    float HorizontalRange => Mathf.Min(150 + Player.ActualSpeed, 400);

    void AttemptCreatingObj()
    {
        // The edge is recorded before the roll, so a failed roll still waits a full interval.
        lastAttemptMade = Edge;
        // The integer Random.Range excludes its maximum, so rolls run from 0 to total - 1,
        // matching the half-open ranges.
        int roll = UnityEngine.Random.Range(0, total);
        Interactable newInteractable;
        var whichPrefab = prefabs.Find(p => p.start <= roll && p.end > roll);
        if (whichPrefab != null)
        {
            newInteractable = Instantiate(whichPrefab.prefab, container).GetComponent<Interactable>();
        }
        else
        {
            Debug.Log("roll unsuccessful");
            return;
        }

        Vector3 newPosition = new();
        // The spawn distance grows with speed: 150 + ActualSpeed, capped at 400.
        newPosition.x = Edge + HorizontalRange;
        newPosition.y = UnityEngine.Random.Range(-VerticalRange, VerticalRange) + Player.Altitude;
        // The floor of 5 keeps spawns above ground level even when the player is low.
        newPosition.y = Mathf.Max(newPosition.y, 5);

        newInteractable.transform.position = newPosition;

        if (newInteractable is Combo combo)
        {
            combo.Init();
        }
        InfoUI.CreateUpcomingIcon(newInteractable);
    }
    
}
