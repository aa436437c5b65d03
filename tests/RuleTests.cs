/*
 * Checks game rules as xUnit facts built on the Play base's helpers. Each test sets up state
 * directly or through Ride and Place, drives the game with Run commands such as button presses and
 * waits, then reads UI objects by hierarchy path to assert on shown text.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules that the jobs rest on.
public class RuleTests : Play
{
    [Fact]
    public void Times_round_up_to_whole_seconds_and_show_hours_only_when_there_are_some()
    {
        // A fifth of a second shows as 00:01, so part seconds round up, not down.
        Assert.Equal("00:01", InfoUI.FormatTime(.2f));
        Assert.Equal("01:00", InfoUI.FormatTime(60));
        // 3605 seconds is 1 hour, 0 minutes and 5 seconds, and the hour field takes no leading
        // zero.
        Assert.Equal("1:00:05", InfoUI.FormatTime(3605));
        // -3.7 gives -3, so negatives cut toward zero rather than down to -4.
        Assert.Equal("-3", InfoUI.FormatNumber(-3.7f));
    }

    [Fact]
    public void A_score_enters_the_top_ten_only_when_it_reaches_the_tenth_and_only_the_latest_is_new()
    {
        // Skip(1) leaves out the first ScoreLine under Lines before names are read.
        string[] Names() => Find("UI/Scores/Lines").transform.GetComponentsInChildren<ScoreLine>().Skip(1).Select(l => l.nameField.text).ToArray();
        ScoresHandler.AddScoreToActive(new ScoresHandler.Score { name = "low", score = -2000 });
        Run("send UI OnButtonPress scores");
        // At -2000 the score falls short of the tenth entry, so the tenth name stays as it was.
        Assert.Equal("Anonfilly", Names()[9]);
        Assert.Null(Find("UI/Scores/Lines/ScoreLine(Clone)/NameEntry"));

        ScoresHandler.AddScoreToActive(new ScoresHandler.Score { name = "first", score = 10 });
        ScoresHandler.AddScoreToActive(new ScoresHandler.Score { name = "second", score = 5 });
        Run("send UI OnButtonPress scores");
        Assert.Equal(new[] { "Button Mash", "Hoof Runner", "", "second" }, Names()[..4]);
        // Exactly one line may have its name entry shown after two scores are added.
        Assert.Single(Find("UI/Scores/Lines").transform.GetComponentsInChildren<ScoreLine>(), l => l.nameEntryField.activeSelf);
    }

    [Fact]
    public void The_multiplier_rises_high_up_and_near_the_ground_and_never_passes_the_speed()
    {
        Ride();
        Rider.CurSpeed = 100;
        Rider.transform.position = new Vector3(0, 1150);
        // At height 1150 and speed 100 the multiplier is 2.
        Assert.Equal(2, Rider.ScoreMult);
        Rider.transform.position = new Vector3(0, 40);
        Rider.ScoreBoost = 2;
        // At height 40 with boost 2 the multiplier becomes 6.
        Assert.Equal(6, Rider.ScoreMult);
        Rider.CurSpeed = 1.5f;
        // Dropping speed to 1.5 caps the multiplier at 1.5.
        Assert.Equal(1.5f, Rider.ScoreMult);
    }

    [Fact]
    public void The_floor_is_found_below_the_rider_or_else_above_it()
    {
        Ride();
        Run("wait 2");
        var floor = Rider.currentFloor;
        var at = new Vector3(floor.xStart + Floor.width / 2, floor.heightStart);
        Assert.Same(floor, FloorManager.GetFloorAt(at + 20 * Vector3.up));
        Assert.Same(floor, FloorManager.GetFloorAt(at + 20 * Vector3.down));
        // Nothing is found 2000 units up, so the upward search has a limited reach.
        Assert.Null(FloorManager.GetFloorAt(at + 2000 * Vector3.up));
    }

    [Fact]
    public void An_indicator_points_up_or_down_at_a_thing_outside_the_view_with_its_height()
    {
        Ride();
        // A thing level with the rider shows only the distance label, with no arrow.
        foreach (var (above, arrow) in new[] { (100f, "Up"), (-100f, "Down"), (0f, null) })
        {
            var thing = Place("Goop", 300, above).GetComponent<Interactable>();
            InfoUI.CreateUpcomingIcon(thing);
            var indicator = Find("UI/Info/Indicators/Indicator(Clone)").transform;
            var shown = indicator.GetComponentsInChildren<TMPro.TextMeshProUGUI>().Select(t => t.name).ToArray();
            Assert.Equal(arrow == null ? new[] { "Dist" } : new[] { "Dist", arrow }, shown);
            if (arrow == "Up")
                Assert.Equal("▲ " + InfoUI.FormatNumber(thing.transform.position.y - CameraController.ViewTopEdge), Text("UI/Info/Indicators/Indicator(Clone)/Up"));
            InfoUI.ClearIndicators();
            // Destroyed objects in Unity go away only at frame end, so waiting keeps the next Find
            // from picking up the old indicator.
            Run("wait 0");
        }
    }
}
