/*
 * These tests play Level1 through Program.Play and check the timer, pausing, scene loads, grabbing
 * and throwing, chaos, goals, the watcher's states and the HUD that shows them. xUnit builds a new
 * JobTests for each test, and its constructor sends Console output into a StringWriter and then
 * starts the game, so lines the game writes (sound names, AI messages, Game Over) can be counted
 * with Logged. The tests share static engine state, such as SceneManager's object list, Time and
 * Cursor, so the assembly attribute keeps them from running in parallel. The lookup properties
 * search the scene again on each access, so after a reload they give the new scene's objects.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the example's Level1 and plays it with typed lines. The player starts at the
/// origin facing the book; the toy is to the right, the sock behind, the box to the left.
/// </summary>
public class JobTests
{
    /// <summary>
    /// Holds all Console output since this test's constructor ran, so a Logged count covers the
    /// whole test and not just its last step.
    /// </summary>
    readonly StringWriter log = new StringWriter();

    /// <summary>
    /// SetOut comes before Program.Start, so anything written while the level starts is already
    /// captured.
    /// </summary>
    public JobTests()
    {
        Console.SetOut(log);
        Program.Start();
    }

    /// <summary>
    /// These properties are not cached: a reference kept from before a reload would still be the
    /// old object, which is what the NotSame checks rely on.
    /// </summary>
    static HUDManager Hud => Find<HUDManager>();
    static PlayerController Player => Find<PlayerController>();
    static IAPatrol Watcher => Find<IAPatrol>();
    static string Scene => SceneManager.GetActiveScene().name;

    /// <summary>
    /// Lines run one after another in the order given.
    /// </summary>
    static void Play(params string[] lines) => Array.ForEach(lines, Program.Play);

    static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    /// <summary>
    /// Only root objects are searched, and First throws InvalidOperationException when no root
    /// object has the name, so the test fails at this point.
    /// </summary>
    static GameObject Named(string name) => SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == name);

    /// <summary>
    /// Regex.Escape makes characters such as the brackets in "[AI] onEnter: [ALERT] from [LOST]"
    /// literal. Without it they would form character classes and match something else.
    /// </summary>
    int Logged(string text) => Regex.Matches(log.ToString(), Regex.Escape(text)).Count;

    [Fact]
    public void TheTimerCountsDownFromLevelTimeToZeroOrIsHidden()
    {
        Assert.Equal("60", Hud.timerLabel.text);
        Assert.False(Cursor.visible);
        // The 0.05 past one second leaves a margin before 59 is expected.
        Play("wait 1.05");
        Assert.Equal("59", Hud.timerLabel.text);
        // 61 more seconds goes past the 60 on the label. The label must stop at 0 rather than go
        // negative, and the timer must turn off.
        Play("wait 61");
        Assert.Equal("0", Hud.timerLabel.text);
        Assert.False(Find<GameManager>().IsTimerActive);
        // Pausing and resuming after time has run out must not start the timer again.
        Play("Pause", "Pause", "wait 0.2");
        Assert.False(Find<GameManager>().IsTimerActive);

        // LoadScene only records the name. The first Frame loads the scene, useTimer is turned off
        // between frames, and the next Frame must hide the timer object.
        SceneManager.LoadScene("Level1");
        Engine.Frame();
        Find<GameManager>().useTimer = false;
        Engine.Frame();
        Assert.False(Hud.timerObject.activeSelf);
    }

    [Fact]
    public void PauseStopsTheLevelAndPauseAgainResumesItAfterADelay()
    {
        // With timeScale at 0, two seconds of waiting leave the label at 60.
        Play("Pause", "wait 2");
        Assert.Equal(0f, Time.timeScale);
        Assert.Equal("60", Hud.timerLabel.text);
        Assert.False(Player.enabled);
        Assert.True(Cursor.visible);
        Assert.True(Hud.PausePanel.gameObject.activeSelf);
        // The second Pause does not resume at once: the panel stays up until 0.2 s have passed.
        Play("Pause");
        Assert.True(Hud.PausePanel.gameObject.activeSelf);
        Play("wait 0.2");
        Assert.False(Hud.PausePanel.gameObject.activeSelf);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.Equal(1f, Time.timeScale);
        Assert.True(Player.enabled);
        Assert.True(Find<GameManager>().IsTimerActive);
    }

    [Fact]
    public void ThePausePanelRestartsTheLevelOrLoadsTheMainMenu()
    {
        GameManager game = Find<GameManager>();
        // Right after the click the GameManager is still the same one, so the reload is delayed.
        // After 0.3 s a new one exists and timeScale is back to 1, even though the level was
        // paused.
        Play("Pause", "click RestartLevel");
        Assert.Same(game, Find<GameManager>());
        Play("wait 0.3");
        Assert.NotSame(game, Find<GameManager>());
        Assert.Equal("Level1", Scene);
        Assert.Equal(1f, Time.timeScale);
        Play("Pause", "click LoadMainMenu");
        Assert.Equal("MainMenu", Scene);

        // A fresh level, to check that LoadMainMenu called outside the pause panel also reaches
        // MainMenu after 0.3 s.
        Program.Start();
        Find<GameManager>().LoadMainMenu();
        Play("wait 0.3");
        Assert.Equal("MainMenu", Scene);
    }

    [Fact]
    public void AnItemInReachIsGrabbedCarriedRotatedReleasedAndThrown()
    {
        // Turning right for 0.5 s brings the toy into selection; Fire1 then grabs it.
        Play("Mouse X=1 0.5");
        Transform toy = Player.SelectedDraggableObject.transform;
        Play("Fire1", "Vertical=1 0.5", "Mouse X=1 0.25");
        Assert.Same(toy, Player.CurrentDraggableObject.transform);
        // The held toy must be within 0.05 of the point 1.5 units ahead along the drag point's
        // local z axis.
        Assert.True(Vector3.Distance(Player.DragPointTransform.TransformPoint(new Vector3(0f, 0f, 1.5f)), toy.position) < 0.05f);
        Quaternion turn = Player.transform.rotation;
        Vector3 facing = toy.forward;
        // Holding Fire3 while the mouse moves must turn the toy by more than 40 degrees and leave
        // the player's rotation exactly as it was.
        Play("Fire3+Mouse X=1 0.25");
        Assert.Equal(turn, Player.transform.rotation);
        Assert.True(Vector3.Angle(facing, toy.forward) > 40f);
        // A second Fire1 releases the toy, and it is unparented.
        Play("Fire1");
        Assert.Null(Player.CurrentDraggableObject);
        Assert.Null(toy.parent);
        // Fire1 grabs the toy again and Fire2 throws it. Half a second later it must be more than
        // 5 units from the player.
        Play("Fire1", "Fire2", "wait 0.5");
        Assert.Null(Player.CurrentDraggableObject);
        Assert.True(Vector3.Distance(Player.transform.position, toy.position) > 5f);
    }

    [Fact]
    public void AHeldItemPushedPastBreakDistanceWhileTouchingSomethingIsLetGo()
    {
        // The sock, turned onto the toy, touches it and stays held until it is pushed.
        Play("Mouse X=1 1", "Fire1", "Mouse X=-1 0.5", "wait 0.1");
        DraggableObject sock = Player.CurrentDraggableObject;
        Assert.Equal("Sock", sock.name);
        // The push that a contact would give; the stand-in's physics has no contact solving.
        sock.GetComponent<Rigidbody>().velocity = new Vector3(20f, 0f, 0f);
        Play("wait 0.05");
        Assert.Null(Player.CurrentDraggableObject);
    }

    [Fact]
    public void ItemsInTheBoxLowerTheChaosAndTakingOneOutRaisesIt()
    {
        // Chaos starts at 1 with the toy and the sock both out of the box. Each item put into the
        // box lowers the bar by 0.5, and at 0 the rage animation is hidden.
        Assert.Equal(1f, Find<GameManager>().Chaos);
        Assert.Equal(1f, Hud.chaosRageBar.fillAmount);
        Play("Mouse X=1 0.5", "Fire1", "Mouse X=-1 1", "Fire1", "wait 0.1");
        Assert.Equal(0.5f, Hud.chaosRageBar.fillAmount);
        Assert.True(Hud.rageAnim.activeSelf);
        Play("Mouse X=-1 0.5", "Fire1", "Mouse X=1 0.5", "Fire1", "wait 0.1");
        Assert.Equal(0f, Hud.chaosRageBar.fillAmount);
        Assert.False(Hud.rageAnim.activeSelf);
        // Grabbing an item back out of the box and turning away raises Chaos to 0.5 again.
        Play("Fire1", "Mouse X=1 0.5");
        Assert.Equal(0.5f, Find<GameManager>().Chaos);
    }

    [Fact]
    public void WithNoChaosItemsTheBarIsEmpty()
    {
        SceneManager.LoadScene("Level1");
        Engine.Frame();
        Named("Toy").SetActive(false);
        Named("Sock").SetActive(false);
        Engine.Frame();
        // With no chaos item active, Chaos is -1. The bar shows 0 because its Image keeps
        // fillAmount within 0 and 1.
        Assert.Equal(-1f, Find<GameManager>().Chaos);
        Assert.Equal(0f, Hud.chaosRageBar.fillAmount);
        Assert.False(Hud.rageAnim.activeSelf);
    }

    [Fact]
    public void AGoalItemTouchingTheBackpackCompletesItsGoal()
    {
        GameObject book = Named("Book");
        // Row 0 of the goal list is read only after 0.3 s of play and must name the book.
        Play("wait 0.3");
        GoalUI row = Hud.goalList.GetChild(0).GetComponent<GoalUI>();
        Assert.Equal("Book", row.label.text);
        // Walking forward, grabbing the book and carrying it on into the backpack must release it,
        // deactivate it and tint its row with completedColor.
        Play("Vertical=1 0.25", "Fire1", "Vertical=1 0.75");
        Assert.Null(Player.CurrentDraggableObject);
        Assert.False(book.activeSelf);
        Assert.Equal(row.completedColor, row.label.color);
    }

    [Fact]
    public void AGoalItemTouchingTheBackpackWhileTheBackpackIsHeldCompletesNothing()
    {
        // Through the book to the backpack, then backwards until the backpack meets the book.
        Play("wait 0.3", "Vertical=1 1.125", "Fire1", "Vertical=-1 0.75");
        Assert.Equal("Backpack", Player.CurrentDraggableObject.name);
        Assert.Equal(0, Find<GameManager>().NumGoalsCompleted);
        Assert.True(Named("Book").activeSelf);
    }

    [Fact]
    public void TheBackpackCarriedIntoItsAreaWithEveryGoalDoneLoadsTheNextLevel()
    {
        // The first part completes the book goal as in the test above. The second Fire1 grabs the
        // backpack.
        Play("wait 0.3", "Vertical=1 0.25", "Fire1", "Vertical=1 0.75", "Vertical=1 0.25", "Fire1");
        Assert.Equal("Backpack", Player.CurrentDraggableObject.name);
        Play("Vertical=1 0.75");
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void WinningNeedsTheBackpackInItsAreaAndEveryGoalInEitherOrder()
    {
        Play("wait 0.3", "Vertical=1 1.125", "Fire1", "Vertical=1 0.75");
        Assert.True(Find<GameManager>().IsBackpackInGoal);
        Assert.Equal("Level1", Scene);
        Play("Vertical=-1 0.75");
        Assert.False(Find<GameManager>().IsBackpackInGoal);
        // Back in, then the book fetched from behind and swung into the backpack.
        Play("Vertical=1 0.75", "Fire1", "Mouse X=1 1", "Vertical=1 0.125", "Fire1", "Mouse X=1 1");
        Assert.Equal("Level2", Scene);
    }

    [Fact]
    public void TabShowsAndHidesTheGoalsPanelWithItsSounds()
    {
        Play("Tab");
        Assert.True(Hud.goalsPanelAnimator.GetBool("Visible"));
        Assert.Equal(1, Logged("[sound] open"));
        Play("Tab");
        Assert.False(Hud.goalsPanelAnimator.GetBool("Visible"));
        Assert.Equal(1, Logged("[sound] close"));
    }

    [Fact]
    public void TheWatcherIdlesThenWalksToAWaypointAndTakesTheZoneThePlayerEnters()
    {
        NavMeshAgent agent = Watcher.GetComponent<NavMeshAgent>();
        // Idle must still hold at 3.9 s and give way to PATROL by 4.1 s. The new destination must
        // be a waypoint of one of group 0's zones.
        Play("wait 3.9");
        Assert.Equal(IAPatrol.State.IDLE, Watcher.currentState);
        Play("wait 0.2");
        Assert.Equal(IAPatrol.State.PATROL, Watcher.currentState);
        Assert.Contains(agent.destination, Watcher.ZoneGroups[0].Zones.SelectMany(zone => zone.points).Select(point => point.transform.position));
        float remaining = agent.remainingDistance;
        Play("wait 1");
        // One second of walking must bring the watcher more than 1.5 units closer to that
        // destination.
        Assert.True(agent.remainingDistance < remaining - 1.5f);
        // The second of the player's positions stands in the far zone.
        Play("Q", "Q", "wait 0.1");
        Assert.Same(Watcher.ZoneGroups[0].Zones[1], Watcher.CurrentZone);
    }

    [Fact]
    public void AboveHalfChaosTheWatcherPicksWaypointsOfThePlayersZoneAlone()
    {
        // The zone's points are captured at the start, while Chaos is 1. Each of the 50 picks,
        // taken a second apart, must be one of them.
        Vector3[] zone = Watcher.CurrentZone.points.Select(point => point.transform.position).ToArray();
        var picks = Enumerable.Range(0, 50).Select(second =>
        {
            Play("wait 1");
            return Watcher.GetComponent<NavMeshAgent>().destination;
        }).ToList();
        Assert.All(picks, pick => Assert.Contains(pick, zone));
        // Zip pairs each pick with the next, giving 49 pairs. At least 3 of them must differ, so
        // the watcher keeps choosing new points.
        Assert.True(picks.Zip(picks.Skip(1)).Count(pair => !pair.First.Equals(pair.Second)) >= 3);
    }

    [Fact]
    public void ASeenPlayerIsChasedAndWhenLostTheWatcherGoesBackToPatrol()
    {
        // After 3.25 s forward the player is in sight and the watcher is in ALERT. One second
        // later it is in CHASE, its destination is exactly the player's position and its portrait
        // is the chase sprite.
        Play("Vertical=1 3.25");
        Assert.Equal(IAPatrol.State.ALERT, Watcher.currentState);
        Play("wait 1");
        Assert.Equal(IAPatrol.State.CHASE, Watcher.currentState);
        Assert.Equal("chase", Hud.mamaPortrait.sprite.name);
        Assert.Equal(Player.transform.position, Watcher.GetComponent<NavMeshAgent>().destination);
        Quaternion lines = Hud.backgroundLines.transform.rotation;
        // Behind the wall, then on out of the watcher's sight.
        Play("Horizontal=-1 1");
        Assert.Equal(IAPatrol.State.LOST, Watcher.currentState);
        Assert.NotEqual(lines, Hud.backgroundLines.transform.rotation);
        Play("Horizontal=-1 2", "wait 0.5");
        // Each transition must be logged exactly once, so the watcher goes LOST, then ALERT, then
        // PATROL, without repeating a step.
        Assert.Equal(1, Logged("[AI] onEnter: [ALERT] from [LOST]"));
        Assert.Equal(1, Logged("[AI] onEnter: [PATROL] from [ALERT]"));
        Assert.Equal("patrol", Hud.mamaPortrait.sprite.name);
    }

    [Fact]
    public void TheWatcherThrowsAtASeenPlayerInRangeAndFromFlopWhenItCannotReach()
    {
        NavMeshAgent agent = Watcher.GetComponent<NavMeshAgent>();
        // 0.9 s after the player is seen, the throw animation plays and the agent stands still.
        // 0.5 s later it moves again, and a Flop clone flies to within 5 degrees of the line to
        // the player.
        Play("Vertical=1 3.25", "wait 0.9");
        Assert.True(MamaEvents.isPlayingStatic);
        Assert.True(agent.isStopped);
        Play("wait 0.5");
        Assert.False(agent.isStopped);
        Rigidbody flop = Named("Flop(Clone)").GetComponent<Rigidbody>();
        Assert.True(Vector3.Angle(flop.velocity, Player.transform.position - flop.transform.position) < 5f);
        // Up high, out of reach: it stays and throws again once the cooldown is over.
        Play("Q", "wait 0.1");
        Assert.Equal(IAPatrol.State.FLOP, Watcher.currentState);
        Vector3 place = Watcher.transform.position;
        // After 4 s the watcher has not moved and has thrown once. The second throw comes within
        // the next 2.5 s.
        Play("wait 4");
        Assert.Equal(place, Watcher.transform.position);
        Assert.Equal(1, Logged("[AI] Thow FLOP"));
        Play("wait 2.5");
        Assert.Equal(2, Logged("[AI] Thow FLOP"));
        Play("wait 1");
        Assert.True(agent.isStopped);
        // A third Q puts the player back within reach, and FLOP gives way to CHASE.
        Play("Q", "wait 0.1");
        Assert.Equal(IAPatrol.State.CHASE, Watcher.currentState);
    }

    [Fact]
    public void TheWatcherInKillDistanceEndsTheGameAndTheLevelRestarts()
    {
        GameManager game = Find<GameManager>();
        // Five seconds of walking forward brings the player within kill distance. This must log
        // Game Over once and restart Level1 with a new GameManager.
        Play("Vertical=1 5");
        Assert.Equal(1, Logged("Game Over"));
        Assert.NotSame(game, Find<GameManager>());
        Assert.Equal("Level1", Scene);
    }

    [Fact]
    public void DebugKeysToggleSightForceStatesAndReadyAThrow()
    {
        // E followed by a 0.1 s wait gives ALERT. Alpha1 gives PATROL with no wait at all.
        Play("E", "wait 0.1");
        Assert.Equal(IAPatrol.State.ALERT, Watcher.currentState);
        Play("Alpha1");
        Assert.Equal(IAPatrol.State.PATROL, Watcher.currentState);

        Program.Start();
        // With the player in sight, Alpha2 gives CHASE and logs one throw. F then logs another
        // throw straight away.
        Play("Vertical=1 3.25", "Alpha2");
        Assert.Equal(IAPatrol.State.CHASE, Watcher.currentState);
        Assert.Equal(1, Logged("[AI] Thow FLOP"));
        Play("F");
        Assert.Equal(2, Logged("[AI] Thow FLOP"));
    }

    [Fact]
    public void QMovesThePlayerToItsNextPositionWrappingRound()
    {
        Transform[] positions = Player.GetComponent<AiChangeAgent>().agentPositions;
        // One Q moves the player to positions[1]. Three presses in all bring it back to
        // positions[0].
        Play("Q");
        Assert.Equal(positions[1].position, Player.transform.position);
        Play("Q", "Q");
        Assert.Equal(positions[0].position, Player.transform.position);
    }

    [Fact]
    public void TheCrosshairGrowsForASelectedOrHeldItemAndTintsForAnInteractable()
    {
        Transform crosshair = Find<HUDPointIndicator>().transform;
        Image image = crosshair.GetComponent<Image>();
        // A selected toy makes the crosshair grow past 1.5 while the crosshair stays white.
        // Holding an interactable item turns its red channel below 0.5.
        Play("Mouse X=1 0.5", "wait 0.5");
        Assert.True(crosshair.localScale.x > 1.5f);
        Assert.Equal(Color.white, image.color);
        Play("Fire1", "wait 0.5");
        Assert.True(image.color.r < 0.5f);
        // After the item is released and the player turns away, the crosshair must shrink below
        // 1.1 and its red channel must return above 0.9 within a second.
        Play("Fire1", "Mouse X=-1 0.5", "wait 1");
        Assert.True(crosshair.localScale.x < 1.1f);
        Assert.True(image.color.r > 0.9f);
    }

    [Fact]
    public void TheLevelMusicPlaysFromTheStartAndStopsOnRestart()
    {
        AudioSource music = Find<MusicManager>().GetComponent<AudioSource>();
        Assert.True(music.isPlaying);
        Assert.Equal("LevelMusic", music.clip.name);
        // RestartLevel is called directly, and the music must have stopped before any further
        // frame runs.
        Find<GameManager>().RestartLevel();
        Assert.False(music.isPlaying);
    }
}
