/*
 * Drives the run from the player's side. Each frame while GoodToGo, it picks up the strip below or
 * above it and updates speed from height lost and friction. It ends the game when speed reaches
 * 0.2 or altitude reaches 0, otherwise it moves along the strip, tilts the pony and adds score for
 * forward distance. Status effects are a static list of named, timed entries; HasEffect both
 * queries and expires them. Speed, the score multiplier and the overlays all key off the names
 * "Goop", "Iced" and "Beaming" that the pickups apply.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Player : PonyObj
{
    private static Player instance;
    
    public static Player Instance
    {
        get
        {
            if (instance == null)
            {
                instance = GameObject.Find("World/Player").GetComponent<Player>();
            }
            return instance;
        }
    }

    const float gravity = 3;
    const float friction = .05f;
    /// <summary>
    /// Goop halves the effective speed; otherwise the multiplier is 1.
    /// </summary>
    private float speedMult => 1 * (HasEffect("Goop") ? .5f : 1);

    [SerializeField] private float baseSpeed = 1f;
    [SerializeField] private float curSpeed = 1f;
    public float CurSpeed
    {
        get
        {
            return curSpeed;
        }
        set
        {
            // The clamp at 0 stops cuts such as Caltrop's 20% from ever making speed negative.
            curSpeed = Mathf.Max(value, 0);
        }
    }
    /// <summary>
    /// For example, a CurSpeed of 4 and a baseSpeed of 1 under Goop give 4 × 1 × 0.5 = 2 units per
    /// second along the slope.
    /// </summary>
    public static float ActualSpeed => Instance.CurSpeed * Instance.baseSpeed * Instance.speedMult;

    public static float Altitude => Instance.transform.position.y;

    Vector3 lastPosition;

    [SerializeField] public Floor currentFloor;

    public static int score;

    static float scoreBuffer;

    public float ScoreBoost = 1;

    [SerializeField] Transform pony;

    const float flatAngle = 45;
    bool spinning;
    float spinAngle;

    public class StatusEffect
    {
        public string statusName;
        public float timeApplied;
        public float duration;
    }

    static List<StatusEffect> effects = new();

    /// <summary>
    /// OnRestart puts the player here, 1000 units up.
    /// </summary>
    static Vector3 start = new Vector3(0, 1000, 0);

    [SerializeField] private GameObject gakOverlay;
    [SerializeField] private GameObject swirlOverlay;
    [SerializeField] private GameObject iceOverlay;

    protected override void Start()
    {
        lastPosition = transform.position;
    }

    protected override void Update()
    {
        if (!GameController.GoodToGo)
        {
            return;
        }
        // If both raycasts miss, the previous strip is kept, so Move keeps following it.
        Floor f = FloorManager.GetFloorAt(transform.position);
        if (f != null)
        {
            currentFloor = f;
        }

        CalculateNewSpeed();
        if (CurSpeed <= .2f)
        {
            GameController.EndGame("Oh no, you lost all your momentum!  You'll have to start over.");
            return;
        }
        if (Altitude <= 0)
        {
            GameController.EndGame("You've fallen all the way to normal ground level!");
        }
        Move();

        RotatePony();

        UpdateScore();
    }

    void CalculateNewSpeed()
    {
        // Height lost since the last move adds speed, divided by current speed, so the same drop
        // helps less when moving fast; friction then removes 5% of speed per second. For example,
        // at speed 2 a 0.1 drop adds 3 × 0.1 / 2 = 0.15.
        CurSpeed += gravity * (lastPosition.y - Altitude) / CurSpeed - friction * CurSpeed * Time.deltaTime;
    }

    void Move()
    {
        // lastPosition is saved before moving, so UpdateScore and the next CalculateNewSpeed both
        // see this frame's change.
        lastPosition = transform.position;
        Vector3 sloped = Time.deltaTime * ActualSpeed * currentFloor.Direction;
        Vector3 moved = transform.position + sloped;
        // y snaps to the current strip's start height, so the vertical position follows the track
        // rather than the direction vector.
        moved.y = currentFloor.heightStart;
        transform.position = moved;
    }
    /// <summary>
    /// The multiplier is capped by current speed. For example, Beaming (3) at altitude 1150 (2)
    /// gives 6, limited to 4 when CurSpeed is 4.
    /// </summary>
    public float ScoreMult => Mathf.Min(TempScoreMult * AltitudeMult * ScoreBoost, CurSpeed);
    float AltitudeMult
    {
        get
        {
            float mult = 1;
            // Above 1100 the multiplier grows by 1 per 50 units, and below 50 it grows by 1 per 5
            // units, so altitude 10 gives 9.
            if (Altitude > 1100) mult = 1 + (Altitude - 1100) / 50;
            else if (Altitude < 50) mult = 1 + (50 - Altitude) / 5;
            return mult;
        }
    }
    float TempScoreMult => 1 * (HasEffect("Beaming") ? 3 : 1);

    void UpdateScore()
    {
        AddScore(transform.position.x - lastPosition.x);
    }

    public static void AddScore(float points, bool checkBuffer = true)
    {

        float pointsWithMult = points * Instance.ScoreMult;

        // Whole points go straight to score, and fractions build up in scoreBuffer until it passes
        // 1. For example, adding 2.6 twice gives score 2 with 0.6 buffered, then 2 more with 1.2
        // buffered, paying out 1 and leaving 0.2.
        int castPoint = Mathf.FloorToInt(pointsWithMult);
        score += castPoint;

        float difference = pointsWithMult - castPoint;
        scoreBuffer += difference;

        if (checkBuffer && scoreBuffer > 1)
        {
            score += Mathf.FloorToInt(scoreBuffer);
            scoreBuffer -= Mathf.FloorToInt(scoreBuffer);
        }
    }
    

    public static void ApplyEffect(string statusName, float duration, bool extend = false)
    {
        Debug.Log("applying effect " + statusName);
        // Re-applying an existing entry either adds to its duration (extend) or restarts its
        // timer, and neither path adds a duplicate entry or makes an overlay call.
        var status = effects.Find(e => e.statusName == statusName);
        if (status != null)
        {
            if (extend)
            {
                status.duration += duration;
            }
            else
            {
                status.duration = duration;
                status.timeApplied = Time.time;
            }
            return;
        }
        effects.Add(new()
        {
            statusName = statusName,
            timeApplied = Time.time,
            duration = duration
        });
        // The overlay is switched on only for new entries; HasEffect switches it off again on
        // expiry.
        ActivateOverlay(statusName, true);
    }
    public static bool HasEffect(string statusName)
    {
        var status = effects.Find(e => e.statusName == statusName);
        if (status != null)
        {
            // Expiry is lazy: an effect is removed, and its overlay turned off, only when
            // HasEffect is next asked about it.
            if (Time.time > status.timeApplied + status.duration)
            {
                effects.Remove(status);
                ActivateOverlay(statusName, false);
                return false;
            }
            else
                return true;
        }
        return false;
    }

    public static void ClearEffects()
    {
        // Overlays are left as they are here; StartGame turns them off separately after calling
        // this.
        effects.Clear();
    }

    void OnTriggerEnter2D(Collider2D collision)
    {
        // Only colliders tagged Interactable trigger Interact, and each is expected to carry an
        // Interactable component.
        if (collision.CompareTag("Interactable"))
        {
            var inter = collision.gameObject.GetComponent<Interactable>();
            inter.Interact();
        }
    }

    public static void OnRestart()
    {
        score = 0;
        Instance.CurSpeed = 2f;
        ClearEffects();
        Instance.transform.position = start;
        Instance.lastPosition = start;
    }

    void RotatePony()
    {
        if (spinning)
        {
            // flatAngle offsets the sprite by 45°, and the spin angle is added on top of the
            // floor's angle.
            pony.rotation = Quaternion.Euler(0, 0, spinAngle + flatAngle + currentFloor.Angle);
        }
        else
            pony.rotation = Quaternion.Euler(0, 0, flatAngle + currentFloor.Angle);
    }

    /// <summary>
    /// Spins for 2 seconds of game time at 360° per second, then resets spinAngle so the pony lines
    /// up with the slope again.
    /// </summary>
    public static IEnumerator Spin()
    {
        Instance.spinning = true;
        float start = Time.time;
        while (Time.time <= start + 2)
        {
            Instance.spinAngle += 360 * Time.deltaTime;
            yield return null;
        }
        Instance.spinning = false;
        Instance.spinAngle = 0;
    }
    
    public static void ActivateOverlay(string overlay, bool turningOn)
    {
        // "all" toggles each named case in turn; unknown names do nothing.
        switch (overlay)
        {
            case "Goop":
                Instance.gakOverlay.SetActive(turningOn);
                break;
            case "swirl":
                break;
            case "Iced":
                Instance.iceOverlay.SetActive(turningOn);
                break;
            case "all":
                ActivateOverlay("Goop", turningOn);
                ActivateOverlay("swirl", turningOn);
                ActivateOverlay("Iced", turningOn);
                break;

        }
    }
}
