/*
 * Keeps the level's state: an object count that yields a chaos ratio, the goals and whether the
 * backpack sits in its goal zone, a one-second countdown timer, pause, and scene loads. Other
 * components feed it through IncTotalObjects, IncOkObjects, DecOkObjects, RegisterGoal,
 * CompleteGoal and SetBackPackInGoal. They listen to its UnityEvents for chaos, goal, pause and
 * timer changes. CheckWin loads NextLevel once every registered goal is completed and the backpack
 * is in its zone. It runs after each completed goal and each backpack entry.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

public class GoalCompleted : UnityEvent<DraggableGoal> { }
public class PauseChangedEvent : UnityEvent<bool> { }
public class TimerEvent : UnityEvent<int> { }

public class GameManager : MonoBehaviour
{
    public string NextLevel;

    public bool useTimer = true;
    public int levelTime = 60;

    public List<DraggableGoal> Goals = new List<DraggableGoal>();

    private int numGoalsCompleted = 0;
    private bool backpackInGoal = false;

    public int NumGoalsCompleted => numGoalsCompleted;
    public int NumGoals => Goals.Count;
    public bool IsBackpackInGoal => backpackInGoal;

    // Events 
    public UnityEvent ChaosChanged = new UnityEvent();
    public GoalCompleted OnGoalCompleted = new GoalCompleted();
    public PauseChangedEvent OnPauseChanged = new PauseChangedEvent();
    public TimerEvent OnTimerTick = new TimerEvent();

    private int totalObjects;
    private int okObjects;

    /// <summary>
    /// Chaos is the share of counted objects not yet tidy; for example, 4 total and 1 ok gives
    /// (4-1)/4 = 0.75. The clamp keeps unbalanced Inc/DecOkObjects calls inside [0,1].
    /// </summary>
    public float Chaos
    {
        get
        {
            // With nothing counted it returns -1. Callers that compare against 0.5 read this as
            // low chaos.
            if (totalObjects == 0)
                return -1f;

            // chaos from [0,1]
            // 0: no chaos, 1: full chaos
            return Mathf.Clamp((float)(totalObjects - okObjects) / totalObjects, 0f, 1f);
        }
    }

    private bool isPaused;
    public bool IsPaused => isPaused;

    private PlayerController controller;

    private int timerValue = 0;
    private bool isTimerActive = false;
    private float timeAcum = 0f;

    public bool IsTimerActive => isTimerActive;
    public int TimerValue => timerValue;

    public void Start()
    {
        if (useTimer)
        {
            StartTimer(levelTime);
        }
        controller = FindObjectOfType<PlayerController>();
        Cursor.visible = false;
    }

    public void StartTimer(int value)
    {
        timerValue = value;
        isTimerActive = true;
        OnTimerTick.Invoke(value);
    }

    public void SetTimerPause(bool paused)
    {
        // The timer only resumes while time is left, so unpausing at zero keeps it stopped.
        isTimerActive = !paused && timerValue > 0;
    }

    public void IncTotalObjects(bool isOk = false)
    {
        totalObjects++;
        if (isOk)
        {
            okObjects++;
        }
    }

    public void IncOkObjects(int inc = 1)
    {
        okObjects += inc;
        ChaosChanged.Invoke();
    }

    public void DecOkObjects(int inc = 1)
    {
        okObjects -= inc;
        ChaosChanged.Invoke();
    }

    public void RegisterGoal(DraggableGoal goal)
    {
        // Registrations are not filtered for duplicates, and each entry raises the number of
        // completions CheckWin needs.
        Goals.Add(goal);
    }

    public void CompleteGoal(DraggableGoal goal)
    {
        // CheckWin compares this count with Goals.Count, so a win needs as many completions as
        // registrations.
        numGoalsCompleted++;
        OnGoalCompleted.Invoke(goal);
        CheckWin();
    }

    public void SetBackPackInGoal(bool value)
    {
        backpackInGoal = value;
    }

    public void RestartLevel()
    {
        MusicManager._MMinstance.PlayLevelMusic(false);
        StartCoroutine(LoadAfter(SceneManager.GetActiveScene().name));
    }

    public void LoadMainMenu()
    {
        StartCoroutine(LoadAfter("MainMenu"));
    }

    public IEnumerator LoadAfter(string sceneName)
    {
        // A real-time wait still elapses while timeScale is 0 during pause. timeScale is reset
        // before loading because it carries over into the next scene.
        yield return new WaitForSecondsRealtime(0.25f);
        Time.timeScale = 1f;
        SceneManager.LoadScene(sceneName);
    }

    public void CheckWin()
    {
        if (backpackInGoal && NumGoalsCompleted == NumGoals)
        {
            Debug.Log("Win");
            SceneManager.LoadScene(NextLevel);
        }
    }

    public void SetPause(bool pause = true)
    {
        isPaused = pause;
        // A timeScale of zero freezes scaled time and physics, which also halts the countdown. The
        // player controller is disabled so it stops responding.
        Time.timeScale = pause ? 0 : 1;
        controller.enabled = !pause;
        SetTimerPause(pause);
        Cursor.visible = pause;
        OnPauseChanged.Invoke(pause);
    }

    public void SetUnpause()
    {
        // Waits with a real-time delay, since scaled time is frozen while paused.
        StartCoroutine(UnpauseAfter());
    }

    public IEnumerator UnpauseAfter()
    {
        yield return new WaitForSecondsRealtime(0.15f);
        SetPause(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (isTimerActive)
        {
            // deltaTime is scaled, so counting stops while paused. The overshoot is dropped on
            // reset, so each tick takes a little over a second; for example, 0.3 s frames tick at
            // 1.2 s.
            timeAcum += Time.deltaTime;

            if (timeAcum > 1f)
            {
                timeAcum = 0f;
                timerValue = Mathf.Max(timerValue - 1, 0);
                OnTimerTick.Invoke(timerValue);

                // Reaching zero only stops the countdown; nothing here ends the level.
                if (timerValue == 0)
                {
                    isTimerActive = false;
                }
            }
        }


        // The same button toggles pause; unpausing goes through the delayed path.
        if (Input.GetButtonDown("Pause"))
        {
            if (isPaused)
            {
                SetUnpause();
            }
            else
            {
                SetPause(true);
            }
        }
    }
}
