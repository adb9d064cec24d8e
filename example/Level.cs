using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Events;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using TMPro;

/// <summary>
/// Builds Level1 in code each time that scene loads, wired as the scene would be; other scenes load
/// empty. Art is blank placeholders. The player starts at the origin facing +z (forward).
/// </summary>
public static class Level
{
    /// <summary>
    /// The pause panel's buttons; they can be pressed while the panel shows.
    /// </summary>
    public static readonly Dictionary<string, UnityAction> Buttons = new Dictionary<string, UnityAction>();

    public static void Build(Scene scene)
    {
        Buttons.Clear();
        if (scene.name != "Level1")
        {
            return;
        }
        GameManager game = Create("GameManager", Vector3.zero).AddComponent<GameManager>();
        game.NextLevel = "Level2";
        game.levelTime = 60;
        Create("Music", Vector3.zero).AddComponent<MusicManager>().GetComponent<AudioSource>().clip = Asset<AudioClip>("LevelMusic");

        // The player: its camera at eye height, the drag point 1.5 ahead of the camera.
        PlayerController player = Create("Player", Vector3.zero).AddComponent<PlayerController>();
        player.gameObject.layer = 9;
        Box(player.gameObject, new Vector3(0.6f, 2f, 0.6f), false);
        Transform camera = Create("Camera", new Vector3(0f, 0.5f, 0f), player.transform).AddComponent<Camera>().transform;
        player.DragPointTransform = Create("DragPoint", new Vector3(0f, 0.5f, 1.5f), camera).transform;
        player.gameObject.AddComponent<AiChangeAgent>().agentPositions = new[]
        {
            Create("StartPosition", Vector3.zero).transform,
            Create("HighPosition", new Vector3(0f, 4f, 14f)).transform,
            Create("SidePosition", new Vector3(3f, 0f, 12f)).transform,
        };

        // Items: the toy to the right, the sock behind, the box to the left; ahead the book, the
        // backpack and the backpack's goal area.
        Item("Toy", new Vector3(3f, 0.5f, 0f), 0.5f, true).gameObject.AddComponent<InteractableObject>();
        Item("Sock", new Vector3(0f, 0.5f, -3f), 0.5f, true).IsKinematicOnGrab = false;
        DraggableGoal book = Item("Book", new Vector3(0f, 0.5f, 4f), 0.5f, false).gameObject.AddComponent<DraggableGoal>();
        book.Goal = Asset<Goal>("BookGoal");
        book.Goal.Description = "Book";
        Item("Backpack", new Vector3(0f, 0.5f, 7f), 1f, false).gameObject.AddComponent<Backpack>();
        Box(Create("BackpackGoal", new Vector3(0f, 0.5f, 10f)), new Vector3(2f, 2f, 2f), true).gameObject.AddComponent<BackpackGoal>();
        Box(Create("Box", new Vector3(-3f, 0.5f, 0f)), new Vector3(1.5f, 1.5f, 1.5f), true).gameObject.AddComponent<Box>();
        Box(Create("Wall", new Vector3(-3f, 0f, 15f)), new Vector3(3f, 3f, 0.5f), false).gameObject.layer = 8;

        // The watcher, facing the player from the far zone.
        GameObject mama = Create("Mama", new Vector3(0f, 0f, 20f));
        IAPatrol patrol = mama.AddComponent<IAPatrol>();
        mama.AddComponent<NavMeshAgent>();
        patrol.mamaEvents = mama.AddComponent<MamaEvents>();
        patrol.mamaEvents.hand = Create("Hand", new Vector3(0.5f, 1f, 20f), mama.transform).transform;
        patrol.mamaEvents.flopPrefab = Create("Flop", Vector3.zero);
        patrol.mamaEvents.flopPrefab.AddComponent<Rigidbody>();
        Box(patrol.mamaEvents.flopPrefab, new Vector3(0.3f, 0.1f, 0.3f), false);
        patrol.mamaEvents.flopPrefab.SetActive(false);
        patrol.eyePosition = Create("Eye", new Vector3(0f, 0.5f, 20f), mama.transform).transform;
        mama.transform.rotation = Quaternion.LookRotation(-Vector3.forward);
        patrol.chaseAgent = player.transform;
        patrol.agentMask = 1 << 8 | 1 << 9;
        patrol.IdleParams = State(90f, 8f, 0f, 4f);
        patrol.PatrolParams = State(60f, 8f, 2f, 0f);
        patrol.AlertParams = State(90f, 8f, 0f, 1f);
        patrol.ChaseParams = State(120f, 12f, 3f, 0f);
        patrol.LostParams = State(90f, 5f, 3f, 0f);
        patrol.FlopState = State(120f, 12f, 0f, 0f);
        ZoneGroup group = new ZoneGroup();
        group.Zones.Add(Zone("ZoneA", 0f));
        group.Zones.Add(Zone("ZoneB", 20f));
        patrol.ZoneGroups.Add(group);
        patrol.CurrentZone = group.Zones[0];

        // The HUD comes last, so the items have counted toward chaos when it first reads it.
        HUDManager hud = Create("HUD", Vector3.zero).AddComponent<HUDManager>();
        hud.chaosRageBar = Create("ChaosBar", Vector3.zero, hud.transform).AddComponent<Image>();
        hud.goalsPanelAnimator = Create("GoalsPanel", Vector3.zero, hud.transform).AddComponent<Animator>();
        hud.goalList = Create("GoalList", Vector3.zero, hud.goalsPanelAnimator.transform).transform;
        hud.goalUIPrefab = Create("GoalRow", Vector3.zero);
        hud.goalUIPrefab.AddComponent<GoalUI>().label = Create("Label", Vector3.zero, hud.goalUIPrefab.transform).AddComponent<TextMeshProUGUI>();
        hud.goalUIPrefab.SetActive(false);
        hud.uiAudio = hud.gameObject.AddComponent<AudioSource>();
        hud.open = Asset<AudioClip>("open");
        hud.close = Asset<AudioClip>("close");
        hud.backgroundLines = Create("BackgroundLines", Vector3.zero, hud.transform).AddComponent<Image>();
        hud.backgroundRotator = hud.backgroundLines.gameObject.AddComponent<RotateAnim>();
        hud.patrolColor = Color.white;
        hud.chaseColor = new Color(1f, 0f, 0f);
        hud.mamaPortrait = Create("Portrait", Vector3.zero, hud.transform).AddComponent<Image>();
        hud.mamaPatrol = hud.mamaPortrait.sprite = Asset<Sprite>("patrol");
        hud.mamaChase = Asset<Sprite>("chase");
        hud.rageAnim = Create("Rage", Vector3.zero, hud.transform);
        hud.timerObject = Create("Timer", Vector3.zero, hud.transform);
        hud.timerLabel = hud.timerObject.AddComponent<TextMeshProUGUI>();
        hud.PausePanel = Create("PausePanel", Vector3.zero, hud.transform).transform;
        hud.PausePanel.gameObject.SetActive(false);
        Buttons["RestartLevel"] = game.RestartLevel;
        Buttons["LoadMainMenu"] = hud.LoadMainMenu;
        Create("Crosshair", Vector3.zero, hud.transform).AddComponent<Image>().gameObject.AddComponent<HUDPointIndicator>();
    }

    static GameObject Create(string name, Vector3 position, Transform parent = null)
    {
        GameObject gameObject = new GameObject(name);
        gameObject.transform.parent = parent;
        gameObject.transform.position = position;
        return gameObject;
    }

    static BoxCollider Box(GameObject gameObject, Vector3 size, bool isTrigger)
    {
        BoxCollider box = gameObject.AddComponent<BoxCollider>();
        box.size = size;
        box.isTrigger = isTrigger;
        return box;
    }

    static AttachDraggableObject Item(string name, Vector3 position, float size, bool affectToChaos)
    {
        AttachDraggableObject item = Create(name, position).AddComponent<AttachDraggableObject>();
        Box(item.gameObject, new Vector3(size, size, size), false);
        item.AffectToChaos = affectToChaos;
        return item;
    }

    /// <summary>
    /// A zone 20 wide and deep around z, with a waypoint in two of its corners.
    /// </summary>
    static ZoneTrigger Zone(string name, float z)
    {
        ZoneTrigger zone = Box(Create(name, new Vector3(0f, 0f, z)), new Vector3(20f, 4f, 20f), true).gameObject.AddComponent<ZoneTrigger>();
        float corner = z < 10f ? z - 8f : z + 8f;
        zone.points = new[] { -8f, 8f }.Select(x => Create(name + "Point", new Vector3(x, 0f, corner)).AddComponent<Waypoint>()).ToArray();
        return zone;
    }

    static AiParamState State(float fieldOfView, float sightDistance, float speed, float time)
    {
        AiParamState state = ScriptableObject.CreateInstance<AiParamState>();
        state.fieldOfView = fieldOfView;
        state.sightDistance = sightDistance;
        state.speed = speed;
        state.time = time;
        return state;
    }

    static T Asset<T>(string name) where T : Object, new()
    {
        return new T { name = name };
    }
}
