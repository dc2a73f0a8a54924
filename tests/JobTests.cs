/*
 * Drives the game through Game.Load and Game.Run just as typed commands would, then checks the
 * status lines written to the console and the live objects. The constructor sends console output
 * into log and points PlayerPrefs at a fresh temporary file, so a test starts with no saved level
 * unless it sets one. Screen reads the newest status line. The engine's state is static and
 * shared, so the assembly attribute turns off parallel runs.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One test a job of shared/PLAN.md, on the start's scene with its own prefs file.
public class JobTests
{
    readonly StringWriter log = new StringWriter();

    public JobTests()
    {
        System.Console.SetOut(log);
        // GetTempFileName creates an empty file, whose zero lines read as no saved keys.
        PlayerPrefs.path = Path.GetTempFileName();
    }

    static void Play(params string[] commands)
    {
        Game.Load();
        Run(commands);
    }

    static void Run(params string[] commands)
    {
        foreach (string command in commands) Game.Run(command);
    }

    string Screen() { return log.ToString().Trim().Split('\n').Last(); }
    static TargetBall[] Targets() { return Object.FindObjectsOfType<TargetBall>(); }

    [Fact]
    public void OpenLoadsSavedLevelInMenu()
    {
        Play("wait 0");
        // t=0.04 is two frames: the one Load runs and the single frame that wait 0 rounds up to.
        Assert.StartsWith("GameAnalytics initialized\n1\nt=0.04 Menu menu shots= Level 1 saved=1", log.ToString());
        Assert.Equal((Color.black, Color.gray), (PlatformController.instance.cerceveMat.color, PlatformController.instance.zeminMat.color));
    }

    [Fact]
    public void StartShowsShotsAndTakesNoShotBeforeHalfSecond()
    {
        // Right after start the state still reads Menu though the ingame panel shows, and a drag
        // then leaves three shots; 25 frames later the state reads Ingame.
        Play("start", "down 400 300", "up 400 400");
        Assert.Contains("Menu ingame shots=x3", Screen());
        Run("wait 0.5");
        Assert.Contains("Ingame ingame shots=x3", Screen());
    }

    [Fact]
    public void DragTurnsAndScalesArrow()
    {
        Play("start", "wait 1", "down 400 300", "move 300 300");
        // Expected results for drags of 100 pixels left (90 degrees, scale 1.00), 300 up (180,
        // 2.00) and 10 up (180, 0.30).
        Assert.Contains("arrow=90deg/1.00", Screen());
        Run("move 400 600");
        Assert.Contains("arrow=180deg/2.00", Screen());
        Run("move 400 310");
        Assert.Contains("arrow=180deg/0.30", Screen());
    }

    [Fact]
    public void ShotUsesShotAndShortDragCancels()
    {
        Play("start", "wait 1", "down 400 300", "up 400 310");
        Assert.Contains("shots=x3", Screen());
        Rigidbody ball = BallController.instance.GetComponent<Rigidbody>();
        Run("down 400 300", "up 400 200");
        // weak holds the speed of the 100 pixel shot; the final 200 pixel shot, taken after a 4
        // second wait, must be over 1.5 times faster.
        float weak = ball.velocity.magnitude;
        Run("down 400 300", "up 400 100", "wait 4", "down 400 300", "up 400 100");
        Assert.Contains("shots=x1", Screen());
        Assert.True(ball.velocity.magnitude > weak * 1.5f && weak > 0);
    }

    [Fact]
    public void HitTargetTurnsRedCountsOnceAndIsRemoved()
    {
        PlayerPrefs.SetInt("currentLevel", 2);
        Play("start", "wait 1", "down 400 300", "up 400 400", "wait 1");
        TargetBall hit = Targets()[0];
        Assert.Equal(new[] { Color.red, Color.white }, Targets().Select(t => t.GetComponent<MeshRenderer>().sharedMaterial.color));
        // The red target is hit again by hand; after 5 seconds only the other target remains and
        // the level has not passed, so the hit counted once.
        hit.OnCollisionEnter(new Collision { gameObject = BallController.instance.gameObject });
        Run("wait 5");
        Assert.Equal(new Vector3(3, 0, 1.5f), Targets().Single().transform.position);
        Assert.DoesNotContain("passed", log.ToString());
    }

    [Fact]
    public void ClearingLevelLoadsNextAndSavesIt()
    {
        Play("start", "wait 1", "down 400 300", "move 400 400", "up 400 400", "wait 5");
        Assert.Contains("current level passed", log.ToString());
        Assert.Contains("Menu menu shots=x2 Level 2 saved=2 ball=(0.00, 0.00, 0.00)", Screen());
    }

    [Fact]
    public void LastShotMissedLosesLevelAndShowsAd()
    {
        Play("start", "wait 1");
        for (int i = 0; i < 3; i++)
        {
            Assert.DoesNotContain("GameOver", log.ToString());
            Run("down 400 300", "up 400 200", "wait 4");
        }
        Assert.Contains("GameOver\nAd shown\n", log.ToString());
        Assert.Contains("Menu menu shots=x0 Level 1 saved=1", Screen());
        Assert.EndsWith("target=(2.00, 0.00, 0.00) RGBA(1.000, 1.000, 1.000, 1.000)", Screen());
    }

    [Fact]
    public void PastLastLevelPinsSavedAndLoadsRandomFromThird()
    {
        string[] loaded = new string[20];
        for (int i = 0; i < loaded.Length; i++)
        {
            // Saved level 5 lies past the four levels; over 20 loads the saved value is pinned to
            // 4, and both Level 3 and Level 4 must be shown.
            PlayerPrefs.SetInt("currentLevel", 5);
            Play();
            loaded[i] = LevelController.instance.currentInfo.level.name + LevelController.instance.currentLevel;
        }
        Assert.Equal(new[] { "Level 34", "Level 44" }, loaded.Distinct().OrderBy(n => n));
        Play("wait 0");
        Assert.Contains("Level 4 saved=4", Screen());
    }
}
