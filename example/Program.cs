using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: plays the engine's part. It loads Level1, then turns each typed line into input and
/// frames and prints one status line after it. Lines: NAME presses a key or button for one frame,
/// NAME SECONDS holds it, AXIS=VALUE SECONDS holds an axis, A+B holds both, wait SECONDS, click
/// BUTTON.
/// </summary>
public static class Program
{
    public static void Main()
    {
        Start();
        Console.WriteLine(Status());
        for (string line = Console.ReadLine(); line != null; line = Console.ReadLine())
        {
            Play(line);
            Console.WriteLine(Status());
        }
    }

    /// <summary>
    /// Loads Level1: the load takes effect at the end of the first frame, and the level's scripts
    /// wake and start in the second.
    /// </summary>
    public static void Start()
    {
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        SceneManager.sceneLoaded -= Level.Build;
        SceneManager.sceneLoaded += Level.Build;
        Time.timeScale = 1f;
        SceneManager.LoadScene("Level1");
        Engine.Frame();
        Engine.Frame();
    }

    public static void Play(string line)
    {
        // The last word, where it is a number, is how many seconds the line lasts; inputs joined
        // by + are held together.
        int space = line.TrimEnd().LastIndexOf(' ');
        bool timed = float.TryParse(line.Substring(space + 1), out float seconds) && space > 0;
        string name = (timed ? line.Substring(0, space) : line).Trim();
        string[] inputs = name.Split('+');
        if (name.StartsWith("click "))
        {
            HUDManager hud = UnityEngine.Object.FindObjectOfType<HUDManager>();
            if (hud && hud.PausePanel.gameObject.activeInHierarchy && Level.Buttons.TryGetValue(name.Substring(6), out UnityAction press))
            {
                press();
            }
        }
        else if (name != "wait")
        {
            Array.ForEach(inputs, input => Set(input, true));
        }
        Engine.Run(timed ? seconds : Engine.FrameTime);
        Array.ForEach(inputs, input => Set(input, false));
    }

    static void Set(string input, bool pressed)
    {
        string[] axis = input.Split('=');
        if (axis.Length == 2)
        {
            Input.SetAxis(axis[0], pressed ? float.Parse(axis[1]) : 0f);
        }
        else
        {
            Input.Hold(input, pressed);
        }
    }

    /// <summary>
    /// Read off the HUD and the scene.
    /// </summary>
    public static string Status()
    {
        string status = $"t={Time.time:F2} scene={SceneManager.GetActiveScene().name}";
        HUDManager hud = UnityEngine.Object.FindObjectOfType<HUDManager>();
        if (!hud)
        {
            return status;
        }
        GameManager game = UnityEngine.Object.FindObjectOfType<GameManager>();
        PlayerController player = UnityEngine.Object.FindObjectOfType<PlayerController>();
        string goals = string.Join(",", Enumerable.Range(0, hud.goalList.childCount).Select(i => hud.goalList.GetChild(i).GetComponent<GoalUI>()).Select(row => row.label.text + (row.label.color.Equals(row.completedColor) ? ":done" : ":open")));
        return status + $" timer={(hud.timerObject.activeSelf ? hud.timerLabel.text : "hidden")} chaos={hud.chaosRageBar.fillAmount:F2} rage={hud.rageAnim.activeSelf}"
            + $" goals=[{goals}] backpackInGoal={game.IsBackpackInGoal} pause={hud.PausePanel.gameObject.activeSelf} cursor={(Cursor.visible ? "shown" : "hidden")},{Cursor.lockState}"
            + $" watcher={UnityEngine.Object.FindObjectOfType<IAPatrol>().currentState} portrait={hud.mamaPortrait.sprite.name}"
            + $" held={player.CurrentDraggableObject?.name ?? "-"} selected={player.SelectedDraggableObject?.name ?? "-"}"
            + $" crosshair={UnityEngine.Object.FindObjectOfType<HUDPointIndicator>().transform.localScale.x:F2} player={player.transform.position}";
    }
}
