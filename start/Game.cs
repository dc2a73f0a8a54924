// The start: builds the scene, runs frames and turns typed commands into the mouse.
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public static class Game
{
    // Each level: its shot count, then the x, z of each target.
    static readonly float[][] Levels =
    {
        new float[] { 3, 2, 0 },
        new float[] { 3, 2, 0, 3, 1.5f },
        new float[] { 3, 2, 0, 3, 1, 3, -1 },
        new float[] { 4, 2, 0, 3, 1, 3, -1, 4, 0 }
    };

    // Builds what the scene file would hold, awakes it and runs the first frame.
    public static void Load()
    {
        Engine.Reset();
        GameObject controllers = new GameObject("GameController");
        controllers.AddComponent<GameController>();
        LevelController levelController = controllers.AddComponent<LevelController>();
        // Fields are filled here, before Engine.Load, because AddComponent in this engine sends no
        // Awake, so Awake later sees the filled fields.
        levelController.levels = new List<LevelInfo>();
        Material targetMaterial = new Material { color = Color.white };
        foreach (float[] info in Levels)
        {
            GameObject level = new GameObject("Level " + (levelController.levels.Count + 1));
            // Levels start hidden, which keeps their targets out of Awake, physics and
            // FindObjectsOfType until a level is activated.
            level.SetActive(false);
            for (int i = 1; i < info.Length; i += 2)
            {
                GameObject target = new GameObject("Target");
                target.transform.SetParent(level.transform);
                target.transform.position = new Vector3(info[i], 0, info[i + 1]);
                target.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
                target.AddComponent<Rigidbody>();
                // All targets share one material; reading MeshRenderer.material gives that
                // renderer its own copy, so recolouring one target that way leaves the rest white.
                target.AddComponent<MeshRenderer>().sharedMaterial = targetMaterial;
                target.AddComponent<TargetBall>();
            }
            levelController.levels.Add(new LevelInfo { level = level, shootCount = (int)info[0] });
        }

        GameObject ball = new GameObject("Ball") { tag = "Ball" };
        ball.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        // Kinematic, so Step never moves the ball, Touch never pushes it and AddForce leaves its
        // velocity alone.
        ball.AddComponent<Rigidbody>().isKinematic = true;
        BallController ballController = ball.AddComponent<BallController>();
        ballController.arrow = new GameObject("Arrow").transform;
        ballController.cam = new GameObject("Camera").AddComponent<Camera>();
        ballController.force = 75;

        PlatformController platform = new GameObject("Platform").AddComponent<PlatformController>();
        platform.cerceveMat = new Material();
        platform.zeminMat = new Material();
        UIController ui = new GameObject("Canvas").AddComponent<UIController>();
        ui.menuPanel = new GameObject("MenuPanel");
        ui.ingamePanel = new GameObject("IngamePanel");
        ui.ingamePanel.SetActive(false);
        ui.shootCount = new GameObject("ShootCount").AddComponent<TextMeshProUGUI>();
        ui.shootCount.transform.SetParent(ui.ingamePanel.transform);
        new GameObject("AdManager").AddComponent<AdManager>();

        // Load awakes each active object and skips the hidden levels; the first Frame then runs
        // Start and the first FixedUpdate and Update at t = 0.02.
        Engine.Load();
        Engine.Frame();
    }

    public static void Run(string line)
    {
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        float[] numbers = new float[2];
        // parsed is false when an argument is not a number or when there are more than two, since
        // i < 2 fails for a third; such lines go to the help text.
        bool parsed = words.Skip(1).Select((word, i) => i < 2 && float.TryParse(word, out numbers[i])).All(ok => ok);
        // The key is the command plus its argument count, so down 400 300 becomes down2 and start
        // becomes start0; an empty line gives an empty key.
        switch (parsed && words.Length > 0 ? words[0] + (words.Length - 1) : "")
        {
            case "start0":
                if (UIController.instance.menuPanel.activeSelf) UIController.instance.StartGame();
                Engine.Frame();
                break;
            case "down2":
            case "move2":
            case "up2":
                // down and move hold the button and up releases it; SetMouse turns a change into a
                // press or release seen for one frame.
                Input.SetMouse(numbers[0], numbers[1], words[0] != "up");
                Engine.Frame();
                break;
            case "wait1":
                // Seconds become whole fixed steps, at least one: wait 0.5 runs 25 frames, and
                // wait 0 or a negative wait runs one.
                for (int i = Math.Max(1, (int)Math.Round(numbers[0] / Time.fixedDeltaTime)); i > 0; i--)
                {
                    Engine.Frame();
                }
                break;
            default:
                Console.WriteLine("commands: start | down X Y | move X Y | up X Y | wait S | quit");
                // Returns before printing a status, so bad input shows only the help.
                return;
        }
        Console.WriteLine(Status());
    }

    static string Status()
    {
        Transform arrow = BallController.instance.arrow;
        string status = $"t={Time.time:F2} {GameController.instance.gameState} {(UIController.instance.menuPanel.activeSelf ? "menu" : "ingame")}"
            + $" shots={UIController.instance.shootCount.text} {LevelController.instance.currentInfo.level.name} saved={LevelController.instance.currentLevel}"
            + $" ball={BallController.instance.transform.position} arrow={(arrow.gameObject.activeSelf ? $"{arrow.eulerAngles.y:F0}deg/{arrow.localScale.x:F2}" : "hidden")}";
        // Only targets in active hierarchies are listed, so targets of hidden levels never show.
        foreach (TargetBall target in UnityEngine.Object.FindObjectsOfType<TargetBall>())
        {
            status += $" target={target.transform.position} {target.GetComponent<MeshRenderer>().sharedMaterial.color}";
        }
        return status;
    }

    static void Main()
    {
        Load();
        Console.WriteLine($"frame {PlatformController.instance.cerceveMat.color}, floor {PlatformController.instance.zeminMat.color}\n{Status()}");
        string line;
        // The loop ends at the end of input or on a line reading quit.
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            Run(line);
        }
    }
}
