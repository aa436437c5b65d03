/*
 * Extends the downhill track one strip at a time while the game runs. Each frame the slope angle
 * drifts: down by default, up while sloping is held, and randomly while the player is Iced. New
 * strips are then chained onto the current one until its end passes the camera's view center.
 * CreateFloor reads currentFloor, so a starting strip must exist, either assigned in the inspector
 * or made by CreateInitialFloorTile. Static helpers find the strip below or above a point, drop
 * strips from tracking, and rebuild the container.
 */
using System.Collections.Generic;
using UnityEngine;

public class FloorManager : MonoBehaviour
{

    private static FloorManager instance;
    public static FloorManager Instance {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("World/Terrain").GetComponent<FloorManager>();
            }
            return instance;
        }
    }

    [SerializeField] private Floor currentFloor;
    public float currentAngle = 0;
    private float slopeRate = 45;
    private float slopeFallRate = -15;

    public static bool sloping;

    [SerializeField] private GameObject floorPrefab;
    [SerializeField] private Transform floorContainer;
    public GameObject containerPrefab;

    /// <summary>
    /// The list is static, so it belongs to the class rather than to one manager; ClearAllFloors
    /// empties it.
    /// </summary>
    static List<Floor> floors = new();

    public static float CurrentEdge => Instance.currentFloor.xEnd;

    float CurrentAngle
    {
        get
        { return currentAngle; }
        set
        {
            currentAngle = Mathf.Clamp(value, -80, 80);
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (!GameController.GoodToGo)
        {
            return;
        }

        HandleAngleChange();

        int counter = 0;

        // The cap of 100 strips per frame bounds the work after a large camera jump, and any
        // remaining strips are added on later frames.
        while (CameraController.ViewCenter.x > CurrentEdge && counter < 100)
        {
            CreateFloor();
            counter++;
        }

    }

    void HandleAngleChange()
    {
        if (Player.HasEffect("Iced"))
        {
            // While Iced, the rate is 40 × a random value between -15 and 15 per second, so the
            // angle can jump by up to 600°/s either way, still clamped to ±80.
            CurrentAngle += 40 * UnityEngine.Random.Range(slopeFallRate, -slopeFallRate) * Time.deltaTime;
        }
        else
        {
            // Without Iced, the angle drifts by -15°/s when idle and +30°/s while sloping (45 -
            // 15).
            CurrentAngle += (slopeFallRate + (sloping ? slopeRate : 0)) * Time.deltaTime;
        }
        
    }

    void CreateFloor()
    {
        Vector3 newPosition = currentFloor.transform.position;
        // Shifting by the width in x and by the previous strip's rise in y puts the new strip's
        // start exactly at the old strip's end.
        newPosition += Floor.width * Vector3.right + (currentFloor.heightEnd - currentFloor.heightStart) * Vector3.up;

        currentFloor = Instantiate(floorPrefab, newPosition, Quaternion.identity, floorContainer).GetComponent<Floor>();
        currentFloor.Angle = CurrentAngle;
        floors.Add(currentFloor);
    }

    static LayerMask floor => LayerMask.GetMask("Floor");

    public static Floor GetFloorAt(Vector3 position)
    {
        
        // Casting down first makes a point above the track prefer the strip beneath it; only
        // Floor-layer colliders within 1000 units count.
        var result = Physics2D.Raycast(position, Vector3.down, 1000, floor);
        if (result)
        {
            return result.collider.GetComponent<Floor>();
        }
        result = Physics2D.Raycast(position, Vector3.up, 1000, floor);
        if (result)
        {
            return result.collider.GetComponent<Floor>();
        }
        return null;
    }
    public static void Remove(Floor floor)
    {

        // The strip currently being extended stays tracked, and strips not in the list are
        // ignored.
        if (floors.Contains(floor) && floor != Instance.currentFloor)
        {
            floors.Remove(floor);
        }
    }

    public static void ClearAllFloors()
    {
        floors.Clear();
        Destroy(Instance.floorContainer.gameObject);
        Debug.Log("clearing floors");
        Debug.Break();
        Instance.floorContainer = Instantiate(Instance.containerPrefab, Instance.transform).transform;
    }
    public static void CreateInitialFloorTile()
    {
        // This strip is parented to the manager rather than floorContainer, so ClearAllFloors does
        // not destroy it.
        Floor floor = Instantiate(Instance.floorPrefab, Player.Instance.transform.position, Quaternion.identity, Instance.transform).GetComponent<Floor>();
        Instance.currentFloor = floor;
        Player.Instance.currentFloor = floor;
    }


}
