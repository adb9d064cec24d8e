/*
 * Drives the in-game HUD from GameManager events: a chaos bar, a goal checklist, a pause panel and
 * a countdown label. It also shows a portrait whose look follows the IAPatrol state. Awake
 * subscribes to the events and draws the initial chaos. Goal rows are built after a quarter-second
 * real-time delay, so goals registered in DraggableGoal.Start are already listed. Each frame, Tab
 * toggles the goals panel through its Animator's Visible flag. The rage animation shows while
 * chaos is at least 0.5, and the portrait tracks the patrol once it has been found.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class HUDManager : MonoBehaviour
{
    [Header("UI References")]
    //Chaos meters of differenet colors
    public Image chaosRageBar;
    //Goals UI Panel
    public Animator goalsPanelAnimator;

    //Keep track of goals added
    public string MainMenuLevel = "MainMenu";
    /// <summary>
    /// Maps each goal asset to its checklist row so UpdateGoal can tick the right one.
    /// Dictionary.Add throws if two DraggableGoals share one Goal asset.
    /// </summary>
    private Dictionary<Goal, GoalUI> GoalsMap = new Dictionary<Goal, GoalUI>();

    [Header("Audio")]
    public AudioSource uiAudio;
    public AudioClip open;
    public AudioClip close;

    [Header("Dialogs")]
    public Transform dialogSpawnPoint;
    public GameObject dialogPrefab;
    public Dialog[] dialogs;

    [Header("Goals")]
    public Transform goalList;
    public GameObject goalUIPrefab;

    [Header("Mama portrait")]
    public Image backgroundLines;
    public RotateAnim backgroundRotator;
    public Color patrolColor;
    public Color chaseColor;
    public Image mamaPortrait;
    public Sprite mamaPatrol;
    public Sprite mamaChase;
    public GameObject rageAnim;

    [Header("Timer")]
    public TextMeshProUGUI timerLabel;
    public GameObject timerObject;

    public Transform PausePanel;

    //private
    internal MusicManager musicManager;
    private GameManager gameManager;
    private IAPatrol patrol;
    // Start is called before the first frame update
    void Awake()
    {
        gameManager = FindObjectOfType<GameManager>();
        musicManager = MusicManager._MMinstance;

        gameManager.ChaosChanged.AddListener(UpdateChaos);
        gameManager.OnGoalCompleted.AddListener(UpdateGoal);
        gameManager.OnPauseChanged.AddListener(PauseChanged);
        gameManager.OnTimerTick.AddListener(TimerTick);

        // Chaos is -1 when no objects are counted; Image.fillAmount clamps that to an empty bar.
        UpdateChaos();

        //SHOW TIMER
        if (!gameManager.useTimer)
        {
            timerObject.SetActive(false);
        }

        StartCoroutine(BuildAfter());

    }

    /// <summary>
    /// Calm portrait look, applied every frame the patrol is neither chasing nor flopping.
    /// </summary>
    public void SetPatrol()
    {
        mamaPortrait.sprite = mamaPatrol;
        backgroundLines.color = patrolColor;
        backgroundRotator.rotationVector.z = 20f;
    }

    public void SetChase()
    {
        mamaPortrait.sprite = mamaChase;
        backgroundLines.color = chaseColor;
        backgroundRotator.rotationVector.z = 60f;
    }

    IEnumerator BuildAfter()
    {
        // Waits in real time, then finds the patrol and builds one row per goal registered by
        // then; goals registered later get no row.
        yield return new WaitForSecondsRealtime(0.25f);
        patrol = FindObjectOfType<IAPatrol>();
        BuildGoals();
    }

    // Update is called once per frame
    void Update()
    {
        //SHOW GOALS
        if (Input.GetKeyDown(KeyCode.Tab))
        {
            ShowHidePanel(goalsPanelAnimator);
        }
        //animacion de enfado de mama si caos mayor que 0.5
        if (gameManager.Chaos >= 0.5f)
        {
            rageAnim.SetActive(true);
        }
        else
        {
            rageAnim.SetActive(false);
        }
        // The portrait follows the watcher once BuildAfter has found it.
        if (patrol)
        {
            // Both CHASE and FLOP count as chasing for the portrait.
            if (patrol.currentState == IAPatrol.State.CHASE || patrol.currentState == IAPatrol.State.FLOP)
            {
                SetChase();
            }
            else
            {
                SetPatrol();
            }
        }
    }

    private void ShowHidePanel(Animator animatorPanel)
    {

        // The Animator's Visible bool serves both as the current state and as the value to flip.
        if (animatorPanel.GetBool("Visible"))
        {
            uiAudio.PlayOneShot(close);
            animatorPanel.SetBool("Visible", false);
        }
        else
        {
            uiAudio.PlayOneShot(open);
            animatorPanel.SetBool("Visible", true);
        }
    }

    private void UpdateChaos()
    {
        chaosRageBar.fillAmount = gameManager.Chaos;
    }

    private void BuildGoals()
    {
        Debug.Log("Goals " + gameManager.NumGoals);
        foreach (var goal in gameManager.Goals)
        {
            GameObject newGoalUIObject = GameObject.Instantiate(goalUIPrefab, goalList);

            GoalUI goalUi = newGoalUIObject.GetComponent<GoalUI>();

            GoalsMap.Add(goal.Goal, goalUi);

            goalUi.label.text = goal.Goal.Description;
        }
    }

    private void UpdateGoal(DraggableGoal goal)
    {
        Debug.Log("Goal completed " + goal.name);
        // A goal with no row, such as one completed before BuildGoals ran, makes this lookup throw
        // KeyNotFoundException.
        GoalsMap[goal.Goal].SetCompleted();
    }

    public void PauseChanged(bool pause)
    {
        PausePanel.gameObject.SetActive(pause);
        // The cursor is unlocked for the pause menu and locked again when play resumes;
        // GameManager handles its visibility.
        Cursor.lockState = pause ? CursorLockMode.None : CursorLockMode.Locked;
    }

    private void TimerTick(int value)
    {
        timerLabel.text = value.ToString();
    }

    public void LoadMainMenu()
    {
        SceneManager.LoadScene(MainMenuLevel);
    }
}
