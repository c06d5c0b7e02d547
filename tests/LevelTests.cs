/*
 * Plays the level, loss, boulder, spawner, transition, tutorial and logbook scenes frame by frame
 * through Play, then asserts on what is left in Host.objects and on the managers' static
 * instances. Each test starts with Play.Load, which destroys every object before loading a scene
 * by index, so objects do not carry over from earlier tests. Play.Run advances 0.02 seconds per
 * frame, so 50 frames is one second. Collisions are faked by sending OnCollisionEnter straight to
 * the ship.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    /// <summary>
    /// Boulders are looked up by name on every read, so a destroyed boulder drops out of the
    /// result.
    /// </summary>
    static GameObject[] Boulders => Host.objects.Where(o => o.name == "Boulder").ToArray();

    static void Hit(string tag)
    {
        // A fresh GameObject stands in for the other body, and only its tag changes between calls.
        Ship.instance.gameObject.SendMessage("OnCollisionEnter", new Collision(new GameObject { tag = tag }));
    }

    [Fact]
    public void OverridesFollowProgressTheEndLoadsTheNextSceneAndRestartReloads()
    {
        Play.Load(1);
        LevelManager level = LevelManager.instance;
        BoulderSpawner boulders = Play.Find<BoulderSpawner>("Boulders");
        // Halfway along the level, playerProgress is near 0.5, so speed should be about Lerp(40,
        // 80, 0.5) = 60. The assertions use playerProgress itself, so the ship's travel during the
        // frame does not matter.
        Ship.instance.transform.position = new Vector3(0, 0, level.levelLength / 2);
        Play.Run(1);
        Assert.Equal(Mathf.Lerp(40, 80, level.playerProgress), Ship.instance.speed);
        Assert.Equal(Mathf.Lerp(0.5f, 2, level.playerProgress), boulders.accuracy);
        Assert.Equal(Mathf.Lerp(3, 1, level.playerProgress), boulders.throwDelay);

        Ship.instance.transform.position = new Vector3(0, 0, level.levelLength);
        // The test allows two seconds for the end of the level to switch to nextSceneIndex.
        Play.Run(100);
        Assert.Equal(level.nextSceneIndex, Play.Scene);

        Play.Load(1);
        Ship ship = Ship.instance;
        // The NotSame check tells a real reload of scene 1, with a new Ship, apart from staying in
        // place.
        LevelManager.instance.RestartLevel();
        Play.Run(100);
        Assert.Equal(1, Play.Scene);
        Assert.NotSame(ship, Ship.instance);
    }

    [Fact]
    public void AnObstacleSinksTheShipAndShowsTheLossScreenAnotherTagDoesNot()
    {
        Play.Load(1);
        Play.Run(1);
        // A tag other than "Obstacle" must leave the level in its Normal state.
        Hit("Rock");
        Assert.Equal(LevelState.Normal, LevelManager.instance.curState);

        Hit("Obstacle");
        Assert.Equal(LevelState.Lost, LevelManager.instance.curState);
        Assert.False(CameraController.instance.persueTarget);
        // One second for the loss screen to be switched on and faded fully in to 1.
        Play.Run(50);
        Fade loss = LevelManager.instance.lossScreen;
        Assert.True(loss.gameObject.activeSelf);
        Assert.Equal(1, loss.fade);
    }

    [Fact]
    public void BouldersAreThrownOnScheduleLandNearTheShipAndAreRemoved()
    {
        Play.Load(1);
        // No boulder exists at 1.9 seconds and exactly one exists at 2.1 seconds, which pins the
        // first throw between those times.
        Play.Run(95);
        Assert.Empty(Boulders);
        Play.Run(10);
        GameObject boulder = Assert.Single(Boulders);

        Rigidbody body = boulder.GetComponent<Rigidbody>();
        // Steps until the boulder has stopped rising and is at or below height 0, for at most 200
        // frames.
        for (int i = 0; i < 200 && (body.velocity.y > 0 || boulder.transform.position.y > 0); i++)
        {
            Play.Run(1);
        }
        Vector3 miss = boulder.transform.position - Ship.instance.transform.position;
        // Only the horizontal miss counts, and it must be within 3 units.
        Assert.InRange(new Vector3(miss.x, 0, miss.z).magnitude, 0, 3);
        Play.Run(55);
        Assert.DoesNotContain(boulder, Host.objects);
    }

    [Fact]
    public void ATooShortThrowDelayLogsAnErrorAndThrowsNothing()
    {
        Play.Load(1);
        // With no overrides, nothing rewrites throwDelay from progress, so the 0.01 set on the
        // next line stays in force.
        LevelManager.instance.overrides = new LevelManager.PropertyOverride[0];
        Play.Find<BoulderSpawner>("Boulders").throwDelay = 0.01f;
        TextWriter standardError = Console.Error;
        var errors = new StringWriter();
        // Error output is captured so the logged message can be checked, and the standard writer
        // is restored before the asserts.
        Console.SetError(errors);
        Play.Run(150);
        Console.SetError(standardError);
        Assert.Empty(Boulders);
        Assert.Contains("throwDelay", errors.ToString());
    }

    [Fact]
    public void FullChanceFillsEveryCellAtItsSeparationZeroChanceNone()
    {
        Play.Load(1);
        ObjectSpawner rocks = Play.Find<ObjectSpawner>("Rocks");
        rocks.spawnChance = 1;
        rocks.randomness = 0;
        ObjectSpawner coast = Play.Find<ObjectSpawner>("Coast");
        coast.spawnChance = 0;
        Play.Run(1);
        // Each cell (x, y) becomes local position (x, 0, y) times spawnSeperation, so cell (2, 3)
        // at separation 5 is (10, 0, 15). The order must match the cell enumeration.
        var cells = rocks.spawnCount.allPositionsWithin.Select(c => new Vector3(c.x, 0, c.y) * rocks.spawnSeperation);
        // Skip(1) drops the spawner's own Transform. The Single check on Coast shows that this
        // Transform is all that is left when the chance is 0.
        Assert.Equal(cells, rocks.GetComponentsInChildren<Transform>().Skip(1).Select(t => t.localPosition));
        Assert.Single(coast.GetComponentsInChildren<Transform>());
    }

    [Fact]
    public void EachCoastPieceShowsOneOfItsMeshesOnItsOwnFilter()
    {
        Play.Load(1);
        Play.Run(2);
        ObjectSpawner coast = Play.Find<ObjectSpawner>("Coast");
        CoastlineSegment[] pieces = coast.GetComponentsInChildren<CoastlineSegment>();
        Assert.Equal(coast.spawnCount.width * coast.spawnCount.height, pieces.Length);
        Assert.All(pieces, piece =>
        {
            Assert.Same(piece.GetComponent<MeshFilter>(), piece.filter);
            Assert.Contains(piece.filter.mesh, piece.meshes);
        });
    }

    [Fact]
    public void ASceneChangeFadesOutLoadsFadesInAndIgnoresCallsMeanwhile()
    {
        Play.Load(1);
        Play.Run(1);
        SceneTransition old = SceneTransition.instance;
        old.ChangeScene(2);
        // This call is made while the first transition runs, so it must be ignored and scene 2
        // still loads.
        old.ChangeScene(0);
        // Distinct keeps first-seen order, so the check covers both which states occur over 100
        // frames and their sequence.
        var states = Enumerable.Range(0, 100).Select(i =>
        {
            Play.Run(1);
            return old.state;
        }).Distinct();
        Assert.Equal(new[] { SceneTransition.State.FadeOut, SceneTransition.State.Loading, SceneTransition.State.FadeIn, SceneTransition.State.Finished, SceneTransition.State.Standby }, states);
        Assert.Equal(2, Play.Scene);
        Assert.NotSame(old, SceneTransition.instance);
        Assert.DoesNotContain(old.gameObject, Host.objects);
    }

    [Fact]
    public void TutorialGoesSteeringBoostObstacleThenTheFirstLevelAndJumpSkipsAStep()
    {
        Play.Load(0);
        TutorialManager tutorial = Program.tutorial;
        // 1.2 seconds of steering right ends the steering step: its message fades out (-1) and the
        // boost message fades in (1).
        Play.Run(60, 1);
        Assert.Equal(-1, tutorial.steeringMessage.fadeDir);
        Assert.Equal(1, tutorial.boostMessage.fadeDir);
        GameObject rock = null;
        for (int i = 0; i < 100 && rock == null; i++)
        {
            // Boost is held one frame at a time until an object tagged Obstacle appears.
            Play.Run(1, 0, 1);
            rock = Host.objects.FirstOrDefault(o => o.tag == "Obstacle");
        }
        Assert.Equal(1, tutorial.avoidanceMessage.fadeDir);
        Assert.Equal(Ship.instance.transform.position + tutorial.avoidanceObsticleOffset, rock.transform.position);
        // Twelve more seconds of boosting must carry the tutorial through to scene 1.
        Play.Run(600, 0, 1);
        Assert.Equal(1, Play.Scene);

        Play.Load(0);
        // Pressing Jump in a fresh tutorial goes past steering straight to the boost message.
        Host.PressButton("Jump");
        Play.Run(1);
        Assert.Equal(1, Program.tutorial.boostMessage.fadeDir);
    }

    [Fact]
    public void LogbookTypesTheHandedOverScriptAndItsButtonsGoOn()
    {
        Play.Load(1);
        Play.Load(2);
        Logbook logbook = Logbook.instance;
        // Text appears over several frames, so it is sampled at fixed frame counts.
        Play.Run(3);
        Assert.Equal("Day", logbook.text.text);
        Play.Run(30);
        Assert.Equal("Next", logbook.buttonText.text);
        // A click clears the text and hides the button until the next page has been typed.
        logbook.button.onClick.Invoke();
        Play.Run(1);
        Assert.Equal("", logbook.text.text);
        Assert.False(logbook.button.gameObject.activeSelf);
        Play.Run(30);
        Assert.Equal("We sail on.", logbook.text.text);
        Assert.Equal("Set sail", logbook.buttonText.text);
        logbook.button.onClick.Invoke();
        Play.Run(100);
        Assert.Equal(1, Play.Scene);

        // Every action type must survive a round trip through CreateNewOfType and GetActionType.
        foreach (var type in Enum.GetValues<Logbook.LogbookAction.LogbookActionType>())
        {
            Assert.Equal(type, Logbook.LogbookAction.CreateNewOfType(type).GetActionType());
        }
    }

    [Fact]
    public void WithoutAHandedOverAssetTheLogbookRunsItsDefaultScript()
    {
        // The holder is static and Play.Load only destroys objects, so an earlier test's asset
        // would otherwise remain.
        LogbookDataHolder.nextLogbookAsset = null;
        Play.Load(2);
        Play.Run(40);
        Assert.Equal("A critical error has occured.", Logbook.instance.text.text);
    }
}
