/*
 * Tests the game end to end by typing commands into Program.Run and by driving Host directly:
 * stepping frames of 1/60 s, setting input axes, pressing keys, firing trigger enter and exit
 * between named objects and sending pointer events. Each test starts from Host.Reset with console
 * output captured into a string. Assertions then read that log, the active scene name and object
 * transforms, animators, audio sources or progress bars. Since every test shares one static world,
 * tests run one at a time. The captured console is handed back in Dispose.
 */
using System;
using System.IO;
using StandIn;
using TMPro;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.SceneManagement;
using Xunit;
using Object = UnityEngine.Object;

// The stand-in engine is one static world.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests : IDisposable
{
    /// <summary>
    /// Collects everything the game writes to the console during one test, so tests can assert on
    /// messages such as errors or "show" output.
    /// </summary>
    readonly StringWriter log = new();
    readonly TextWriter console = Console.Out;

    /// <summary>
    /// xUnit builds a new instance per test, so the world reset and the console capture happen
    /// before every test.
    /// </summary>
    public GameTests()
    {
        Host.Reset();
        Console.SetOut(log);
    }

    public void Dispose() => Console.SetOut(console);

    /// <summary>
    /// Each newline-separated line is one command, read from the reader in order.
    /// </summary>
    static void Run(string commands) => Program.Run(new StringReader(commands));
    /// <summary>
    /// The menu's Start button loads the Park scene that most tests work in.
    /// </summary>
    static void Park() => Run("click Start");
    static GameObject Find(string name) => GameObject.Find(name);
    static T Get<T>(string name) where T : class => Find(name).GetComponent<T>();
    static string Scene => SceneManager.GetActiveScene().name;
    string Log => log.ToString();
    static void Step() => Host.Step(1 / 60f);
    /// <summary>
    /// Rounds seconds to whole frames, so Frames(1) is 60 steps, Frames(0.2f) is 12 and Frames(30 -
    /// 1/60f) is 1799.
    /// </summary>
    static void Frames(float seconds) { for (var n = Math.Round(seconds * 60); n > 0; n--) Step(); }
    /// <summary>
    /// Fires a trigger enter, or an exit when enter is false, between the two named objects found
    /// at call time.
    /// </summary>
    static void Touch(string a, string b, bool enter = true) => Host.Trigger(Find(a), Find(b), enter);
    /// <summary>
    /// Steps one frame after each Space press, so three presses take three frames.
    /// </summary>
    static void Press(int times) { for (; times > 0; times--) { Host.PressKey(KeyCode.Space); Step(); } }

    [Fact]
    public void Start_RunsTypedCommandsAndSaysWhatItCannotDo()
    {
        // Mixes a command that works, an unknown word, a missing object, a malformed wait and a
        // click on a missing object, each with its own message.
        Run("hover Quit\nshow\nfly\nenter Nobody Maze\nwait x\nclick Nobody");
        foreach (var said in new[] { "button Quit Underline", "unknown command: fly", "no object named Nobody", "cannot do 'wait x'", "cannot do 'click Nobody'" })
            Assert.Contains(said, Log);
    }

    [Fact]
    public void Menu_StartsTheParkReturnsFromDeathAndQuits()
    {
        // Entering the guard's field kills the player, so "click Menu" runs from the death scene
        // and "click Quit" then ends the run.
        Run("click Start\nshow\nenter Player1 GuardField\nclick Menu\nclick Quit\nshow");
        Assert.Equal("Samantha", Scene);
        Assert.Contains("scene Park", Log);
        Assert.EndsWith("Quit", Log.Trim());
    }

    [Fact]
    public void MealKept_FirstFoodManagerSurvivesAndLaterCopiesGo()
    {
        Park();
        FoodManager.Instance.hasEaten = true;
        SceneManager.LoadScene("Park");
        // Reloading Park creates a second FoodManager, and only the first, still holding hasEaten,
        // may remain.
        Assert.True(Assert.Single(Object.FindObjectsOfType<FoodManager>()).hasEaten);
    }

    [Fact]
    public void Movement_FollowsTheFlattenedCameraAndEachPlayersAxes()
    {
        Park();
        Find("Main Camera").transform.rotation = Quaternion.Euler(30, 90, 0);
        Find("Player1").transform.rotation = Quaternion.Euler(0, 90, 0);
        Host.SetAxis("Vertical", 1);
        Host.SetAxis("HorizontalP2", 1);
        Frames(1);
        // Input is cut for Player1 after one second only, so its expected position reflects one
        // second of movement while Player2 keeps moving.
        Get<PlayerController>("Player1").takesInput = false;
        Frames(1);
        // Unity's Vector3 equality is approximate, which absorbs float error from rotating the
        // camera basis.
        Assert.True(Find("Player1").transform.position == new Vector3(5, 0, 0));
        Assert.True(Find("Player2").transform.position == new Vector3(3, 0, -10));
    }

    [Fact]
    public void Movement_WithoutMainCameraWarnsUsesOwnAxesAndReadsInputOnlyOnTheGround()
    {
        Run("");
        SceneManager.LoadScene("Park");
        Find("Main Camera").tag = "Untagged";
        var player = Find("Player1").transform;
        player.rotation = Quaternion.Euler(0, 90, 0);
        player.position = Vector3.up;
        Host.SetAxis("Vertical", 1);
        // Twelve frames in the air lower the player but leave x at zero, because input is not read
        // until it is grounded.
        Frames(0.2f);
        Assert.True(player.position.y < 1 && player.position.x == 0);
        Frames(1);
        // Once landed it moves along its own forward, which a 90 degree yaw points toward +x, and
        // y settles at zero.
        Assert.True(player.position.x > 2 && player.position == new Vector3(player.position.x, 0, 0));
        Assert.Contains("no main camera found", Log);
    }

    [Fact]
    public void Player_WithoutCharacterControllerThrowsFromStart()
    {
        new GameObject("Capsule").AddComponent<PlayerController>();
        Step();
        Assert.Contains("UnityException: No Character Controller attached to capsule.", Log);
    }

    [Fact]
    public void Interaction_ShowsTheIndicatorAndFiresOncePerPress()
    {
        Park();
        var presses = 0;
        Get<Interactable>("Counter").e.AddListener(() => presses++);
        var player = Get<PlayerController>("Player1");
        Touch("Player1", "Counter");
        Assert.True(player.interactIndicator.activeSelf);
        // Holding Fire1 for 30 frames counts as one press; releasing for one frame and pressing
        // again gives the second.
        Host.SetAxis("Fire1", 1);
        Frames(0.5f);
        Assert.Equal(1, presses);
        Host.SetAxis("Fire1", 0);
        Step();
        Host.SetAxis("Fire1", 1);
        Step();
        Assert.Equal(2, presses);
        Touch("Player1", "Counter", false);
        Assert.False(player.interactIndicator.activeSelf);
        Assert.Null(player.interactable);
    }

    [Fact]
    public void Animation_DrivesOwnAndCloneAnimatorsAndKeepsTheCloneAbove()
    {
        Park();
        Host.SetAxis("Horizontal", 1);
        Frames(0.5f);
        var own = Get<Animator>("Player1");
        var clone = Get<Animator>("Player1Clone");
        foreach (var animator in new[] { own, clone })
            Assert.True(animator.GetBool("running") && new Vector2(animator.GetFloat("horizontal") - 5, animator.GetFloat("vertical")) == Vector3.zero);
        // The clone is expected to sit exactly two units above the player after movement.
        Assert.True(clone.transform.position == own.transform.position + new Vector3(0, 2, 0));
        Host.SetAxis("Horizontal", 0);
        Step();
        Assert.False(own.GetBool("running"));
        Assert.Equal(5, own.GetFloat("horizontal"), 4);
    }

    [Fact]
    public void PlayersTouching_MeetWithoutError()
    {
        Park();
        Touch("Player1", "Player2");
        Touch("Player1", "Player2", false);
        Assert.DoesNotContain("Error", Log);
    }

    [Fact]
    public void GuardWatch_TurnsBetweenFacingsWithPausesAndResetsWhenPatrolling()
    {
        Park();
        var visuals = Find("WatchmanVisuals").transform;
        // 84 frames bring the visuals to about 90 degrees, and the next 12 frames are a pause with
        // no change.
        Frames(1.4f);
        var reached = visuals.eulerAngles.y;
        Assert.InRange(reached, 89, 91);
        Frames(0.2f);
        Assert.Equal(reached, visuals.eulerAngles.y);
        // After 36 more frames the visuals have begun turning back toward zero.
        Frames(0.6f);
        Assert.InRange(visuals.eulerAngles.y, 1, 45);
        visuals.rotation = Quaternion.Euler(0, -30, 0);
        // From -30 degrees, 72 frames must bring the yaw into the 1 to 89 range.
        Frames(1.2f);
        Assert.InRange(visuals.eulerAngles.y, 1, 89);
        // Switching the watchman to patrolling resets its visuals to a local yaw of 270 on the
        // next frame.
        Host.Set(Get<EnemyAI>("Watchman"), "isStationary", false);
        Step();
        Assert.Equal(270, visuals.localRotation.eulerAngles.y, 2);
    }

    [Fact]
    public void GuardPatrol_WalksBetweenPointsWithPausesTurningToward()
    {
        Park();
        var guard = Find("Guard").transform;
        // At 120 frames the guard is around z = 3 on its way out. At 240 frames it stands at (10,
        // 0, 6). On the way back it turns through the 181 to 269 range before settling on 180.
        Frames(2);
        Assert.InRange(guard.position.z, 2.5f, 3.5f);
        Frames(2);
        Assert.True(guard.position == new Vector3(10, 0, 6));
        Frames(1);
        Assert.InRange(guard.position.z, 3.5f, 4.5f);
        Assert.InRange(guard.eulerAngles.y, 181, 269);
        Frames(1);
        Assert.Equal(180, guard.eulerAngles.y, 1);
    }

    [Fact]
    public void Billboard_TurnsAboutYToFaceTheMainCamera()
    {
        Park();
        Find("Main Camera").transform.position = new Vector3(25, 9, 5);
        Step();
        Assert.True(Find("Sprite").transform.forward == Vector3.right);
    }

    [Fact]
    public void Playlist_PlaysSongsInOrderWrapsAndFocusDelaysTheChangeOneFrame()
    {
        Run("");
        var speaker = Get<AudioSource>("MenuMusic");
        var songs = Get<AudioPlaylistController>("MenuMusic").songs;
        // 1799 frames stop one frame short of 30 seconds, so the first song is still loaded.
        Frames(30 - 1 / 60f);
        Assert.Same(songs[0], speaker.clip);
        // Losing focus stops playback at once, but the next song only appears a frame later.
        Host.Focus(false);
        Step();
        Assert.False(speaker.isPlaying);
        Step();
        Assert.Same(songs[1], speaker.clip);
        Frames(30);
        Assert.True(speaker.isPlaying && speaker.clip == songs[0]);
    }

    [Fact]
    public void MusicPlayer_PlaysClipsInOrderAfterTheCooldownAndLoops()
    {
        Park();
        var source = Get<AudioSource>("ParkMusic");
        var clips = Get<MusicPlayer>("ParkMusic").clips;
        // After 21 seconds the second clip plays, and 20 seconds later the first is back.
        Frames(21);
        Assert.Same(clips[1], source.clip);
        Frames(20);
        Assert.True(source.isPlaying && source.clip == clips[0]);
    }

    [Fact]
    public void SoundParticle_DestroysItsObjectOnlyOnceTheClipHasPlayed()
    {
        Park();
        // The splash object is still present at 54 frames and gone by 66.
        Frames(0.9f);
        Assert.NotNull(Find("Splash"));
        Frames(0.2f);
        Assert.Null(Find("Splash"));
    }

    [Fact]
    public void AreaCameras_SwitchOnEnterAndReturnToGeneralOnExit()
    {
        Park();
        // Each row is the object Player1 touches, whether it enters or leaves, and the camera
        // prefix expected live afterward.
        foreach (var (area, enter, live) in new[] { ("Maze", true, "Maze"), ("Maze", false, "General"), ("Restaurant", true, "Restaurant"),
                                                    ("Player2", true, "Player"), ("Counter", true, "Player"), ("Player2", false, "General") })
        {
            Touch("Player1", area, enter);
            Assert.Equal(live + "Cam", Host.LiveCamera.name);
        }
    }

    [Fact]
    public void Cutscene_PlaysForAPlayerAndOnlyLogsForOthers()
    {
        // A non-player object entering the zone only logs "Triggered", and the timeline plays only
        // when Player2 enters.
        Run("click Start\nenter Maze CutsceneZone\nshow\nenter Player2 CutsceneZone");
        Assert.Contains("Triggered\nscene Park", Log);
        Assert.Contains("cutscene Paused", Log);
        Assert.Equal(PlayState.Playing, Get<PlayableDirector>("Timeline").state);
    }

    [Fact]
    public void Caught_OnlyAPlayerInTheFieldLoadsDeadShit()
    {
        Park();
        // A non-player object in the guard field leaves the scene unchanged.
        Touch("Counter", "GuardField");
        Assert.Equal("Park", Scene);
        Touch("Player2", "WatchmanField");
        Assert.Equal("DeadShit", Scene);
    }

    [Fact]
    public void ButtonUnderline_AddsAndRemovesOnlyTheUnderlineAndWithoutTextLogs()
    {
        Run("");
        var text = Get<TextMeshProUGUI>("StartText");
        // Bold is set first to check that hovering adds Underline by bitwise OR and removing it
        // keeps Bold.
        text.fontStyle = FontStyles.Bold;
        Host.Pointer(Find("Start"), true);
        Assert.Equal(FontStyles.Bold | FontStyles.Underline, text.fontStyle);
        Host.Pointer(Find("Start"), false);
        Assert.Equal(FontStyles.Bold, text.fontStyle);
        // An object without text gets the underline script, so hovering it logs the error instead
        // of throwing.
        var bare = new GameObject("Bare");
        bare.AddComponent<ButtonUnderlineScript>();
        Step();
        Host.Pointer(bare, true);
        Assert.EndsWith("Error: TextMeshProUGUI component not found on the button or its children.", Log.Trim());
    }

    static MoreMountains.Tools.MMProgressBar Minigame()
    {
        // Holding Fire1 at the counter opens the mashing minigame whose progress bar is returned.
        Run("click Start\nenter Player1 Counter\naxis Fire1 1");
        return Get<MoreMountains.Tools.MMProgressBar>("Minigame");
    }

    [Fact]
    public void Mashing_PressesFillTheBarAndTheGoalSetsHasEatenAndEndsTheGame()
    {
        var bar = Minigame();
        // Each press adds 0.1 to the fill, so nine presses reach 0.9 and the tenth reaches the
        // goal.
        Press(9);
        Assert.Equal(0.9f, bar.Fill, 4);
        Assert.False(FoodManager.Instance.hasEaten);
        Press(1);
        Assert.True(FoodManager.Instance.hasEaten);
        Assert.Null(Find("Minigame"));
    }

    [Fact]
    public void Mashing_TimeDrainsTheCountOnceTheTimerFillsAndStopsAtZero()
    {
        var bar = Minigame();
        Press(3);
        // After three presses the fill holds at 0.3 for 45 frames, then drops by one step within
        // the next 6, and it never goes below zero.
        Frames(0.75f);
        Assert.Equal(0.3f, bar.Fill, 4);
        Frames(0.1f);
        Assert.Equal(0.2f, bar.Fill, 4);
        Frames(5);
        Assert.Equal(0, bar.Fill, 4);
    }
}
