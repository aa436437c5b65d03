using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test for each job in shared/jobs.md.
public class JobTests : Play
{
    [Fact]
    public void Holding_space_starts_a_run_and_sets_the_camera_one_frame_later()
    {
        Run("space down");
        Assert.False(Shown("UI/StartMenu"));
        Assert.Equal(Time.time, GameController.timeGameStarted);
        Assert.Equal(60, CameraController.Instance.cam.fieldOfView);
        Run("space up");
        Assert.Equal(78, CameraController.Instance.cam.fieldOfView, 3);
    }

    [Fact]
    public void The_rider_follows_terrain_that_bends_down_by_itself_and_up_while_space_is_held()
    {
        Ride();
        Run("wait 8");
        float speed = Rider.CurSpeed;
        Run("wait 1");
        Assert.True(Rider.CurSpeed > speed);
        Assert.Equal(-80, FloorManager.Instance.currentAngle);
        Assert.True(FloorManager.CurrentEdge >= CameraController.ViewCenter.x);
        Assert.Equal(Rider.currentFloor.heightStart, Rider.transform.position.y);
        Assert.Equal(45 + Rider.currentFloor.Angle, Find("World/Player/Pony").transform.rotation.eulerAngles.z);
        Assert.All(Object.FindObjectsOfType<Floor>(), f => Assert.True(f.xEnd + 6 > Rider.transform.position.x));

        Run("space down");
        for (int i = 0; i < 600 && Rider.currentFloor.Angle <= 0; i++)
            Run("wait 0");
        speed = Rider.CurSpeed;
        Run("wait 0.2");
        Assert.True(FloorManager.Instance.currentAngle > 0);
        Assert.True(Rider.CurSpeed < speed);
    }

    [Fact]
    public void The_heads_up_display_follows_the_run()
    {
        Ride();
        Run("wait 5");
        Assert.Equal(Player.score.ToString(), Text("UI/Info/Score"));
        Assert.Matches(@"^\d+ h/s$", Text("UI/Info/Speed"));
        Assert.Equal("99", Text("UI/Info/Altitude")[..2]);
        Assert.Equal("00:06", Text("UI/Info/Time"));
        Assert.Matches(@"^-?\d+°/-\d+°$", Text("UI/Info/Angle"));
        Assert.Equal("x1", Text("UI/Info/Mult"));
        var distance = Text("UI/Info/Distance");
        Run("wait 2");
        Assert.Equal("00:08", Text("UI/Info/Time"));
        Assert.NotEqual(distance, Text("UI/Info/Distance"));
    }

    [Fact]
    public void Score_is_distance_times_the_multiplier_with_fractions_carried_over()
    {
        Ride();
        Run("wait 5");
        Rider.CurSpeed = 30;
        Player.ApplyEffect("Beaming", 100);
        int score = Player.score;
        float x = Rider.transform.position.x;
        Run("wait 1");
        Assert.InRange(Player.score - score - 3 * (Rider.transform.position.x - x), -2, 1);
    }

    [Fact]
    public void A_thing_chosen_by_weight_lies_ahead_with_an_indicator_until_it_comes_into_view()
    {
        Ride("Caltrop");
        Rider.CurSpeed = 60;
        Run("wait 4");
        var thing = Assert.Single(Find("World/Interactables").transform.GetComponentsInChildren<Caltrop>());
        Assert.True(thing.transform.position.x > 350);
        var indicator = Find("UI/Info/Indicators/Indicator(Clone)");
        Assert.Equal(InfoUI.FormatNumber(thing.transform.position.x - CameraController.ViewRightEdge), Text("UI/Info/Indicators/Indicator(Clone)/Dist"));

        thing.transform.position = new Vector3(CameraController.ViewRightEdge - 1, Rider.transform.position.y + 50);
        Run("wait 0");
        Assert.True(indicator == null);
        thing.transform.position = Rider.transform.position + new Vector3(-6, 50);
        Run("wait 0");
        Assert.True(thing == null);
    }

    [Fact]
    public void A_wall_ends_the_run()
    {
        Ride();
        Meet("Wall");
        Assert.True(Shown("UI/GameOver"));
        Assert.Equal("Ouch, you hit a boulder.", Text("UI/GameOver/Main/Text"));
        Assert.True(Playing("bonk"));
    }

    [Fact]
    public void A_caltrop_slows_the_rider_and_a_speed_boost_speeds_it_up()
    {
        Ride();
        Rider.CurSpeed = 10;
        Meet("Caltrop");
        Assert.Equal(8, Rider.CurSpeed, 0.1);
        Meet("SpeedBoost");
        Assert.Equal(17, Rider.CurSpeed, 0.1);
        Assert.True(Playing("speedup"));
    }

    [Fact]
    public void A_score_boost_triples_the_multiplier_for_ten_seconds_and_a_second_adds_ten()
    {
        Ride();
        Rider.CurSpeed = 10;
        Meet("ScoreBoost");
        Assert.Equal(3, Rider.ScoreMult);
        Meet("ScoreBoost");
        Run("wait 15");
        Assert.True(Player.HasEffect("Beaming"));
        Run("wait 6");
        Assert.False(Player.HasEffect("Beaming"));
    }

    [Fact]
    public void Goop_halves_the_speed_for_three_seconds_under_the_gak_overlay()
    {
        Ride();
        Meet("Goop");
        Assert.Equal(Rider.CurSpeed / 2, Player.ActualSpeed);
        Assert.NotNull(Find("World/Player/GakOverlay"));
        Run("wait 3.1");
        Assert.Equal(Rider.CurSpeed, Player.ActualSpeed);
        Assert.Null(Find("World/Player/GakOverlay"));
    }

    [Fact]
    public void Ice_wobbles_the_slope_and_spins_the_pony_for_two_seconds_with_a_slip_sound()
    {
        Ride();
        Run("wait 8");
        Meet("Ice");
        Assert.NotNull(Find("World/Player/IceOverlay"));
        Assert.Contains("sound: slip at volume 0.7", Commands.Screen());
        var pony = Find("World/Player/Pony").transform;
        bool wentUp = false, spun = false;
        for (int i = 0; i < 60; i++)
        {
            float angle = FloorManager.Instance.currentAngle;
            Run("wait 0");
            wentUp |= FloorManager.Instance.currentAngle > angle;
            spun |= pony.rotation.eulerAngles.z != 45 + Rider.currentFloor.Angle;
        }
        Assert.True(wentUp && spun);
        Assert.Null(Find("StartCamera/SFX(Clone)"));
        Run("wait 1.1");
        Assert.Null(Find("World/Player/IceOverlay"));
        Assert.Equal(45 + Rider.currentFloor.Angle, pony.rotation.eulerAngles.z);
    }

    [Fact]
    public void A_combo_is_a_chain_of_sixteen_rings_to_hit_in_order()
    {
        Ride();
        Rider.CurSpeed = 10;
        var first = Place("Combo", 3).GetComponent<Combo>();
        first.Init();
        var rings = first.GetComponentsInChildren<Combo>();
        Assert.Equal(16, rings.Length);
        foreach (var ring in rings.SkipLast(1))
        {
            int score = Player.score;
            ring.transform.position = Rider.transform.position;
            Run("wait 0");
            Assert.InRange(Player.score - score, 100, 500);
        }
        Assert.Equal(1, Rider.ScoreBoost);
        rings[^1].transform.position = Rider.transform.position;
        Run("wait 0");
        Assert.Equal(7, Rider.ScoreBoost);
        rings[^1].transform.position = Rider.transform.position + new Vector3(-6, 50);
        Run("wait 0");
        Assert.True(first == null);

        first = Place("Combo", 0).GetComponent<Combo>();
        first.Init();
        Run("wait 0");
        first.GetComponentsInChildren<Combo>()[1].transform.position = Rider.transform.position + new Vector3(-3, 50);
        Run("wait 0");
        Assert.Equal(1, Rider.ScoreBoost);
        Assert.True(Playing("error"));
        first.GetComponentsInChildren<Combo>()[^1].transform.position = Rider.transform.position;
        Run("wait 0");
        Assert.Equal(1, Rider.ScoreBoost);
    }

    [Fact]
    public void The_run_ends_when_the_speed_or_the_altitude_runs_out_and_the_score_is_saved()
    {
        Ride();
        Rider.CurSpeed = .1f;
        Run("wait 0");
        Assert.Equal("Oh no, you lost all your momentum!  You'll have to start over.", Text("UI/GameOver/Main/Text"));
        Assert.Equal("Score: " + Player.score, Text("UI/GameOver/Main/Score"));
        Assert.Equal(0, Time.timeScale);
        Assert.Contains($"\"score\":{Player.score},", SavedScores());

        Run("send UI OnButtonPress restart", "wait 0");
        Rider.transform.position = new Vector3(Rider.transform.position.x, -1);
        Run("wait 0");
        Assert.Equal("You've fallen all the way to normal ground level!", Text("UI/GameOver/Main/Text"));
    }

    [Fact]
    public void The_high_scores_show_the_top_ten_and_are_read_back_at_the_next_start()
    {
        Run("send UI OnButtonPress scores");
        Assert.True(Shown("UI/Scores"));
        var names = Find("UI/Scores/Lines").transform.GetComponentsInChildren<ScoreLine>().Select(l => l.nameField.text);
        Assert.Equal(new[] { "Name", "Button Mash", "Hoof Runner", "-----", "-----", "-----", "-----", "-----", "-----", "-----", "Anonfilly" }, names);
        Assert.Null(Find("UI/Scores/Lines/ScoreLine(Clone)/NameEntry"));

        Ride();
        Rider.CurSpeed = .1f;
        Run("wait 0");
        NewScene();
        Run("send UI OnButtonPress scores");
        var lines = Find("UI/Scores/Lines").transform.GetComponentsInChildren<ScoreLine>();
        Assert.DoesNotContain(lines, l => l.nameField.text == "Anonfilly");
        Assert.Equal(11, lines.Length);
    }

    [Fact]
    public void The_new_score_is_named_on_its_line_and_saved()
    {
        Ride();
        Rider.CurSpeed = .1f;
        Run("wait 0", "send UI OnButtonPress scores");
        Assert.NotNull(Find("UI/Scores/Lines/ScoreLine(Clone)/NameEntry"));
        Run("send UI/Scores/Lines/ScoreLine(Clone) SubmitName Bob");
        Assert.Null(Find("UI/Scores/Lines/ScoreLine(Clone)/NameEntry"));
        Assert.Contains(Find("UI/Scores/Lines").transform.GetComponentsInChildren<ScoreLine>(), l => l.nameField.text == "Bob");
        Assert.Contains("\"name\":\"Bob\"", SavedScores());
    }

    [Fact]
    public void Escape_pauses_the_run_with_the_escape_menu_but_not_on_the_start_menu()
    {
        Run("escape");
        Assert.False(Shown("UI/EscapeMenu"));
        Ride();
        Run("escape");
        Assert.True(Shown("UI/EscapeMenu") && GameController.gamePaused);
        float x = Rider.transform.position.x;
        Run("wait 1");
        Assert.Equal(x, Rider.transform.position.x);
        Run("escape");
        Assert.False(Shown("UI/EscapeMenu") || GameController.gamePaused);
        Run("escape", "send UI/EscapeMenu OnButtonPress continue", "wait 1");
        Assert.False(Shown("UI/EscapeMenu"));
        Assert.True(Rider.transform.position.x > x);
    }

    [Fact]
    public void Restart_starts_a_clean_run_from_the_escape_menu_or_the_game_over_screen()
    {
        Ride();
        Run("wait 3");
        var world = Find("World");
        InfoUI.CreateUpcomingIcon(Place("Goop", 300).GetComponent<Interactable>());
        Run("escape", "send UI/EscapeMenu OnButtonPress restart", "wait 0");
        Assert.True(world == null);
        Assert.Equal(0, Player.score);
        Assert.Null(Find("UI/Info/Indicators/Indicator(Clone)"));
        Assert.Equal("00:01", Text("UI/Info/Time"));

        Meet("ScoreBoost");
        Meet("Wall");
        Run("send UI OnButtonPress scores", "send UI OnButtonPress restart", "wait 0");
        Assert.False(Shown("UI/GameOver") || Shown("UI/Scores"));
        Assert.False(Player.HasEffect("Beaming"));
        Assert.NotNull(Find("World"));
    }

    [Fact]
    public void The_volume_is_set_saved_and_read_back_and_settings_return_to_the_escape_menu()
    {
        Assert.Equal(.5f, AudioListener.volume);
        Run("send UI OnButtonPress settings", "send UI/Settings ChangeVolume 0.8");
        Assert.True(Shown("UI/Settings"));
        Assert.Equal(.8f, AudioListener.volume);
        NewScene();
        Assert.Equal(.8f, Find("UI/Settings/Volume").GetComponent<UnityEngine.UI.Slider>().value);

        Ride();
        Run("escape", "send UI/EscapeMenu OnButtonPress settings");
        Assert.False(Shown("UI/EscapeMenu"));
        Run("send UI/Settings Hide");
        Assert.True(Shown("UI/EscapeMenu") && !Shown("UI/Settings"));
        Run("send UI/EscapeMenu OnButtonPress continue");
    }

    [Fact]
    public void Quit_saves_the_scores_and_ends_the_program()
    {
        bool quit = false;
        Application.quitting += () => quit = true;
        Run("send UI OnButtonPress quit");
        Assert.True(quit);
        Assert.Contains("Button Mash", SavedScores());
    }

    [Fact]
    public void The_sky_moves_on_every_2000_and_back_at_a_new_run_and_derpy_flies_by()
    {
        Ride();
        var clouds = Find("UI/Background/Clouds").transform;
        Rider.transform.position = new Vector3(2000, 1000);
        Run("wait 0");
        Assert.Equal(2000, clouds.position.x);
        Run("escape", "send UI/EscapeMenu OnButtonPress restart");
        Assert.Equal(0, clouds.position.x);

        Run("send UI/Background SpawnDerpy");
        var derpy = Find("Derpy(Clone)");
        Assert.True(derpy.transform.position.x > CameraController.ViewRightEdge);
        Rider.transform.position = derpy.transform.position + new Vector3(101, 0);
        Run("wait 0", "wait 0");
        Assert.True(derpy == null);
    }

    [Fact]
    public void A_test_component_writes_the_fov_table_and_refuses_missing_parameters()
    {
        var folder = Directory.GetCurrentDirectory();
        Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
        Directory.CreateDirectory("Assets/Test");
        try
        {
            var log = new StringWriter();
        System.Console.SetOut(log);
        Run("add Test");
            var table = File.ReadAllLines("Assets/Test/FOVS.txt");
            Assert.Equal("System.Single | System.Single", table[0]);
            Assert.Contains(table, l => l.StartsWith("0.5  |  53.13"));
            Test.RunTest<float, float>(null, f => f, "None");
            Test.RunTest(new() { 1f }, (Test.Mare<float, float>)null, "None");
            Assert.False(File.Exists("Assets/Test/None.txt"));
            Assert.Equal(3, log.ToString().Split("test parameters invalid").Length);
        }
        finally
        {
            Directory.SetCurrentDirectory(folder);
            System.Console.SetOut(new StreamWriter(System.Console.OpenStandardOutput()) { AutoFlush = true });
        }
    }
}
