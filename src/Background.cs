/*
 * Scrolls the background layers in jumps to keep up with the player and, while the game runs,
 * spawns derpyPrefab objects that drift left until they fall behind the player and are destroyed.
 * curCenter holds the total shift, which Reset undoes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Background : MonoBehaviour
{
    static Background instance;
    public static Background Instance
    {
        get
        {
            // Looked up by scene path on first access and cached afterwards.
            if (instance == null)
                instance = GameObject.Find("UI/Background").GetComponent<Background>();
            return instance;
        }
    }

    [SerializeField] List<RectTransform> layers;
    float curCenter;

    [SerializeField] GameObject derpyPrefab;

    private void Start()
    {
        layers = new(GetComponentsInChildren<RectTransform>());
    }
    private void Update()
    {
        if (GameController.GoodToGo)
        {
            // Player at x 2100 with curCenter 0 shifts curCenter and the layers to 2000.
            if (Player.Instance.transform.position.x >= curCenter + 2000)
                MoveCenter();
            // Chance per frame is deltaTime/60, so spawns average one per 60 seconds at any frame
            // rate.
            if (Random.Range(0f, 60f / Time.deltaTime) < 1)
                SpawnDerpy();
        }
    }

    public static void Reset()
    {
        Instance.MoveCenter(-Instance.curCenter);
    }

    void MoveCenter(float amount=2000)
    {
        curCenter += amount;
        foreach (RectTransform r in layers)
        {
            // Skips the background's own RectTransform, which GetComponentsInChildren also
            // returns.
            if (r.gameObject != gameObject)
            {
                r.position += amount * Vector3.right;
            }
        }
    }

    void SpawnDerpy()
    {
        Debug.LogWarning("derpy!!!");
        GameObject derps = Instantiate(derpyPrefab);

        Vector3 v = new();
        v.z = Random.Range(-6, 50);
        v.z = v.z == 0 ? -1 : v.z;
        float y = Random.Range(0, Screen.height);

        v = CameraController.Instance.cam.ScreenToWorldPoint(new Vector3(Screen.width, y, v.z));
        v.x += 10;

        derps.transform.position = v;
        derps.GetComponent<Rigidbody2D>().velocity = new Vector2(-1, 0);

        StartCoroutine(TrackDerpy(derps));
    }

    IEnumerator TrackDerpy(GameObject derps)
    {
        yield return new WaitUntil(() => derps.transform.position.x < Player.Instance.transform.position.x - 100);
        Destroy(derps);
    }
}
