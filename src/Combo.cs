/*
 * Builds a chain of combo pickups that score only in order. Init on the first one spawns the next
 * one ahead, which spawns its own, giving numInSequence 0 to 15 under the first one's transform.
 * Every hit is forwarded to the first one, which alone tracks progress.
 */
using UnityEngine;

public class Combo : Interactable
{
    int numInSequence = 0;
    static int sequenceLength = 15;
    static float verticalRange = .7f;
    static float scoreBase = 100;
    static float scoreIncrease = 1.1f;

    /// <summary>
    /// At a player speed of 20, pickups are spaced 10 units apart.
    /// </summary>
    static float Spacing => 8 + Player.ActualSpeed/10;

    Combo first;

    int progress = -1;
    bool errorPlayed;

    
    public void Init()
    {
        if (numInSequence == 0)
        {
            first = this;
        }
        if (numInSequence < sequenceLength)
        {
            CreateNext();
        }
    }
    protected override void Update()
    {
        if (numInSequence == sequenceLength && 
            Player.Instance.transform.position.x > transform.position.x + 5 &&
            first != null)
        {
            first.Kill();
        }
        // Fires once per pickup when the player is 2 units past it while every earlier pickup was
        // hit but this one was not, resetting ScoreBoost to 1.
        if (first.progress < numInSequence &&
            Player.Instance.transform.position.x > transform.position.x + 2 && first.progress == numInSequence - 1 && !errorPlayed)
        {
            errorPlayed = true;
            Debug.Log("missed");
            AudioManager.PlaySFX("error");
            Player.Instance.ScoreBoost = 1;
        }
    }

    void CreateNext()
    {
        
        float newHeight = transform.position.y + UnityEngine.Random.Range(-verticalRange, verticalRange);
        // Height drifts by up to 0.7 per step but never drops below 5.
        newHeight = Mathf.Max(newHeight, 5);
        Combo next = Instantiate(InteractableManager.Instance.prefabs.Find(p => p.prefabName == "Combo").prefab, new Vector3(transform.position.x + Spacing, newHeight, 0), Quaternion.identity, first.transform).GetComponent<Combo>();
        next.first = first;
        next.numInSequence = numInSequence + 1;
        next.Init();
    }

    public override void Interact()
    {
        base.Interact();
        first.Hit(numInSequence);
    }

    public void Hit(int num)
    {
        // Only the next pickup in order counts; scores grow by a factor of 1.1 per index, so index
        // 0 gives 100 and index 2 gives 121.
        if (num == progress + 1)
        {
            progress++;
            Player.Instance.CurSpeed += 2;
            Player.AddScore(Mathf.Pow(scoreIncrease, num) * scoreBase, true);
            AudioManager.PlaySFX("ding");
        }
        if (num == sequenceLength && progress == num)
        {
            Player.Instance.ScoreBoost += 6;
            AudioManager.PlaySFX("ding");
        }
    }
    
    
}
