/*
 * Builds the game's four scenes in code and registers their builders under build indexes 0 to 3:
 * an intro cutscene, the menu with manager, timer and UI, the room with areas, walls and objects,
 * and the player with arms and the pet. SceneManager runs a builder with Engine.building set, so
 * no component wakes until the whole scene exists. Private serialized fields are therefore filled
 * through Set before any Awake reads them. Every object goes through Make, and the references
 * Program reports on are kept in static fields that each new build overwrites.
 */
using System.Reflection;
using FMODUnity;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's four scenes, built in code as the level designer laid them out, and registered in
/// build order as Unity's build settings would. Serialized fields are set as Unity's loader would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// These point at the objects of the latest build. After a scene change they can hold destroyed
    /// objects, which the bool conversion of UnityEngine.Object reports as false.
    /// </summary>
    public static GameObject MenuCanvas, IngameCanvas, ChaosBar, Tally, EndCamera, Player, Pet;
    public static Text TimerText, TallyText;
    public static Image ChaosFill;
    public static Animator EndAnimator;
    public static Transform Head;

    public static void Register()
    {
        // A missing index throws KeyNotFoundException only when its load runs, not when LoadScene
        // is called.
        SceneManager.BuildSettings[0] = Intro;
        SceneManager.BuildSettings[1] = Menu;
        SceneManager.BuildSettings[2] = Room;
        SceneManager.BuildSettings[3] = PlayerAndPet;
    }

    private static void Intro()
    {
        var intro = Make("Intro", Vector3.zero);
        // A 3-second clip on the same object as CutsceneTransition.
        intro.AddComponent<Animation>().clip = new AnimationClip { name = "intro", length = 3f };
        intro.AddComponent<CutsceneTransition>();
    }

    private static void Menu()
    {
        // Tagged MainCamera so a lookup by that tag finds it.
        Make("MenuCamera", new Vector3(0, 2, -8), null, "MainCamera").AddComponent<Camera>();
        // An empty marker 8 up and 9 back whose transform GameManager receives as
        // endCameraPosition.
        var endCameraSpot = Make("EndCameraSpot", new Vector3(0, 8, -9));
        // Starts at the menu camera's spot and inactive; GameManager gets it as endCam, and
        // Describe reports it once active.
        EndCamera = Make("EndCamera", new Vector3(0, 2, -8));
        EndCamera.AddComponent<Camera>();
        EndCamera.SetActive(false);
        EndAnimator = Make("EndAnimator", Vector3.zero, null, "animatorIneed").AddComponent<Animator>();

        var manager = Make("GameManager", Vector3.zero);
        var timer = manager.AddComponent<Timer>();
        // Expects an AudioSource already present from adding Timer. AddComponent adds any
        // component a RequireComponent attribute names; GetComponent otherwise gives null, which
        // throws here.
        manager.GetComponent<AudioSource>().clip = new AudioClip { name = "music", length = 60f };
        // Field names must match GameManager's exactly: a wrong name makes GetField return null
        // and Set throw.
        manager.AddComponent<GameManager>()
            .Set("timer", timer)
            .Set("endCameraPosition", endCameraSpot.transform)
            .Set("endCam", EndCamera);

        var ui = Make("UI", Vector3.zero);
        // Both canvases and the tally are children of UI, so deactivating UI hides them all.
        MenuCanvas = Make("MainMenuCanvas", Vector3.zero, ui.transform);
        var menu = MenuCanvas.AddComponent<MenuHandler>();
        menu.MainMenuCanvas = MenuCanvas;
        menu.credits = Make("Credits", Vector3.zero, MenuCanvas.transform);
        IngameCanvas = Make("IngameCanvas", Vector3.zero, ui.transform);
        TimerText = Make("TimerText", Vector3.zero, IngameCanvas.transform).AddComponent<Text>();
        ChaosBar = Make("ChaosBar", Vector3.zero, IngameCanvas.transform);
        ChaosFill = ChaosBar.AddComponent<Image>();
        // The bar's fillImage is the same Image the host reports as ChaosFill.
        ChaosBar.AddComponent<ChaosBarComponent>().Set("fillImage", ChaosFill);
        // The in-game canvas and the tally start hidden; UIManager shows them during play.
        IngameCanvas.SetActive(false);
        Tally = Make("Tally", Vector3.zero, ui.transform);
        TallyText = Tally.AddComponent<Text>();
        Tally.SetActive(false);
        // The private fields go through Set, while the public MainMenuCanvas is assigned directly.
        var uiManager = ui.AddComponent<UIManager>()
            .Set("ingameCanvas", IngameCanvas)
            .Set("chaosBar", ChaosBar)
            .Set("tally", Tally)
            .Set("timerText", TimerText)
            .Set("tallyText", TallyText);
        uiManager.MainMenuCanvas = MenuCanvas;
    }

    /// <summary>
    /// The room: the manager first, the areas, four walls and the things in it, each a little above
    /// where it is laid so that it settles.
    /// </summary>
    private static void Room()
    {
        // Built first so that, when the finished scene wakes, its Awake runs before every
        // RoomObject's: components wake in the order they were added.
        Make("RoomObjectManager", Vector3.zero).AddComponent<RoomObjectManager>();
        // The boxes set the surface heights: the floor spans y -1 to 0, the table's top is at 1,
        // the shelf's at 1.6, and the bin spans 0 to 0.6.
        Area("Floor", OrderAreaType.Floor, new Vector3(0, -0.5f, 0), new Vector3(20, 1, 20));
        Area("Table", OrderAreaType.Table, new Vector3(4, 0.5f, 4), new Vector3(3, 1, 2));
        Area("Shelf", OrderAreaType.Shelf, new Vector3(-5, 1.5f, 6), new Vector3(3, 0.2f, 1));
        Area("Bin", OrderAreaType.Bin, new Vector3(5, 0.3f, -4), new Vector3(1.2f, 0.6f, 1.2f));
        for (int side = 0; side < 4; side++)
        {
            // Sides 0 and 1 are placed at z = 10.5 and -10.5, and sides 2 and 3 at x = 10.5 and
            // -10.5. Each is 1 thick, 12 high and centered at y 6, and 22 long, so the walls meet
            // at the corners just outside the 20 by 20 floor.
            float along = side < 2 ? 0 : side == 2 ? 10.5f : -10.5f, across = side == 0 ? 10.5f : side == 1 ? -10.5f : 0;
            Make("Wall" + side, new Vector3(along, 6, across), null, "wall").AddComponent<BoxCollider>().size = side < 2 ? new Vector3(22, 12, 1) : new Vector3(1, 12, 22);
        }
        // The area passed is where a thing belongs, not where it starts. Book lies on the floor at
        // y 0.5 but belongs on the shelf, while Vase starts at 1.9, just above the shelf top of
        // 1.6.
        Thing("Book", OrderAreaType.Shelf, new Vector3(-2, 0.5f, -2));
        Thing("Vase", OrderAreaType.Shelf, new Vector3(-5, 1.9f, 6));
        Thing("Cup", OrderAreaType.Table, new Vector3(3.5f, 1.5f, 4));
        Thing("Remote", OrderAreaType.Table, new Vector3(4.5f, 1.5f, 3.5f));
        Thing("Plate", OrderAreaType.Table, new Vector3(-1, 0.5f, 5));
        Thing("Lamp", OrderAreaType.Table, new Vector3(6, 0.5f, 0));
        Thing("Mug", OrderAreaType.Table, new Vector3(-3, 0.5f, 3));
        Thing("Ball", OrderAreaType.Floor, new Vector3(0, 0.5f, -5));
        Thing("Shoe", OrderAreaType.Floor, new Vector3(-6, 0.5f, -6));
        Thing("Toy", OrderAreaType.Floor, new Vector3(2, 0.5f, 2));
        // Trash is the only room thing with deleteWhenInCorrectArea on, and it belongs in the bin.
        Thing("Trash", OrderAreaType.Bin, new Vector3(3, 0.5f, -7)).GetComponent<RoomObject>().Set("deleteWhenInCorrectArea", true);
        // Food has the food tag and, besides Thing's box, a trigger sphere that Food receives as
        // foodCollider. Its particle system is what Show reports while it plays.
        var food = Thing("Food", OrderAreaType.Table, new Vector3(-2, 0.5f, 0), "food");
        var smell = food.AddComponent<SphereCollider>();
        smell.isTrigger = true;
        food.AddComponent<Food>().Set("foodCollider", smell).Set("particles", food.AddComponent<ParticleSystem>());
    }

    private static void Area(string name, OrderAreaType type, Vector3 center, Vector3 size)
    {
        // Area boxes have no parent, so the center is also the world position.
        var area = Make(name, center);
        area.AddComponent<BoxCollider>().size = size;
        area.AddComponent<AreaComponent>().OrderAreas = new[] { type };
    }

    /// <summary>
    /// Each room thing gets a 0.4 cube collider, a StudioEventEmitter whose soundName is the
    /// thing's name, and a RoomObject whose valid areas gain validArea.
    /// </summary>
    private static GameObject Thing(string name, OrderAreaType validArea, Vector3 position, string tag = "Untagged")
    {
        var thing = Make(name, position, null, tag);
        thing.AddComponent<BoxCollider>().size = new Vector3(0.4f, 0.4f, 0.4f);
        thing.AddComponent<StudioEventEmitter>().soundName = name;
        thing.AddComponent<RoomObject>().validOrderAreas.Add(validArea);
        return thing;
    }

    private static void PlayerAndPet()
    {
        // The 1.8 high box centered at y 0.9 puts the player's feet on the floor top, six units
        // toward the -z wall.
        Player = Make("Player", new Vector3(0, 0.9f, -6), null, "Player");
        var playerBody = Player.AddComponent<Rigidbody>();
        Player.AddComponent<BoxCollider>().size = new Vector3(0.6f, 1.8f, 0.6f);
        // RotationX sits under RotationY, which sits under Player. Head is a separate child at 0.8
        // above the center, 1.7 in world height.
        var rotationY = Make("RotationY", Vector3.zero, Player.transform);
        var rotationX = Make("RotationX", Vector3.zero, rotationY.transform);
        var head = Make("Head", new Vector3(0, 0.8f, 0), Player.transform);
        Head = head.transform;
        var controller = Player.AddComponent<Player_Controller>()
            .Set("ownTransform", Player.transform)
            .Set("ownRigidbody", playerBody)
            .Set("headTransform", head.transform)
            .Set("rotationHolderY", rotationY.transform)
            .Set("rotationHolderX", rotationX.transform)
            .Set("rotationSpeed", 90f);

        // Arms start at head height, and Player_HeadController gets the head as playerBody.
        var arms = Make("Arms", new Vector3(0, 0.8f, 0), Player.transform);
        var follower = arms.AddComponent<Player_HeadController>();
        follower.ownTransform = arms.transform;
        follower.playerBody = head.transform;
        var visuals = Make("ArmVisuals", Vector3.zero, Player.transform);
        // TransformMatcher is a private nested type of Player_ArmVisualUpdater, so it is reached
        // only by reflection. GetNestedType needs NonPublic, Array.CreateInstance builds a typed
        // array of two, and Arm creates each item.
        var matcherType = typeof(Player_ArmVisualUpdater).GetNestedType("TransformMatcher", BindingFlags.NonPublic);
        var matchers = System.Array.CreateInstance(matcherType, 2);
        // Slot 0 is the right arm at x 0.35 and slot 1 the left at -0.35; the side word also makes
        // the input names PickupRight and PickupLeft.
        matchers.SetValue(Arm("Right", 0.35f, true, controller, arms.transform, visuals.transform, matcherType), 0);
        matchers.SetValue(Arm("Left", -0.35f, false, controller, arms.transform, visuals.transform, matcherType), 1);
        visuals.AddComponent<Player_ArmVisualUpdater>().Set("matchTransforms", matchers);

        // A bin-bound Thing like Trash, built at the origin and inactive, then handed to PetAI as
        // poop.
        var poop = Thing("Poop", OrderAreaType.Bin, Vector3.zero);
        poop.GetComponent<RoomObject>().Set("deleteWhenInCorrectArea", true);
        poop.SetActive(false);
        // The 0.4 high box centered at y 0.2 rests the pet on the floor.
        Pet = Make("Pet", new Vector3(-3, 0.2f, 2));
        Pet.AddComponent<Rigidbody>();
        Pet.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.4f, 0.8f);
        // The Smell child holds a trigger sphere of radius 3, given to PetAI as smellradius.
        // FoodSmeller on the same child is pointed back at the pet.
        var smell = Make("Smell", Vector3.zero, Pet.transform);
        var smellRadius = smell.AddComponent<SphereCollider>();
        smellRadius.isTrigger = true;
        smellRadius.radius = 3;
        var pet = Pet.AddComponent<PetAI>()
            .Set("agent", Pet.AddComponent<NavMeshAgent>())
            .Set("goToTransform", Make("PetTarget", Pet.transform.position).transform)
            .Set("secondsToWaitFornewPoint", 3f)
            .Set("secondsAfterPoop", 2f)
            .Set("smellTime", 2f)
            .Set("waitingTime", 1.5f)
            .Set("jumpForce", 5f)
            .Set("setSpeed", 2f)
            .Set("smellradius", smellRadius)
            .Set("radius", 14f)
            .Set("poop", poop)
            .Set("content", Make("PoopSpot", new Vector3(0, 0.3f, -0.5f), Pet.transform).transform);
        smell.AddComponent<FoodSmeller>().pet = pet;
        var home = Make("Home", new Vector3(0, 0.5f, 0), Pet.transform);
        // The pet's body is a floor-bound room thing tagged pet. Parenting it to Home keeps its
        // world position, so localPosition is zeroed afterward to place it exactly at Home, 0.5
        // above the pet's center.
        var body = Thing("PetBody", OrderAreaType.Floor, Vector3.zero, "pet");
        body.transform.parent = home.transform;
        body.transform.localPosition = Vector3.zero;
        body.GetComponent<BoxCollider>().size = new Vector3(0.5f, 0.4f, 0.7f);
        body.GetComponent<Rigidbody>().isKinematic = true;
        // The curve rises from 0 to 1 at time 0.5 and falls back to 0 at time 1.
        body.AddComponent<PetGrabber>().Set("jumpCurve", new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.5f, 1), new Keyframe(1, 0)));
    }

    /// <summary>
    /// One arm: the grabber with its trigger in front, the hand and elbow positioners, and the mesh
    /// bones that follow them.
    /// </summary>
    private static object Arm(string side, float x, bool isRight, Player_Controller controller, Transform arms, Transform visuals, System.Type matcherType)
    {
        // The arm sits 0.3 below, 0.2 ahead of and x to the side of the Arms origin.
        var arm = Make(side + "Arm", new Vector3(x, -0.3f, 0.2f), arms);
        var trigger = arm.AddComponent<BoxCollider>();
        trigger.isTrigger = true;
        // The box is centered 0.9 ahead and 0.6 down, and is 1.2 wide, 2 high and 1.4 deep, so it
        // spans z 0.2 to 1.6 and y -1.6 to 0.4 relative to the arm.
        trigger.center = new Vector3(0, -0.6f, 0.9f);
        trigger.size = new Vector3(1.2f, 2f, 1.4f);
        // The hand is 0.7 ahead, and the elbow positioner is halfway there at 0.35 and 0.15 lower.
        var hand = Make(side + "Hand", new Vector3(0, 0, 0.7f), arm.transform);
        var elbow = Make(side + "ElbowPositioner", new Vector3(0, -0.15f, 0.35f), arm.transform);
        arm.AddComponent<ArmGrabber>()
            .Set("playerController", controller)
            .Set("handPosition", hand.transform)
            .Set("isRightArm", isRight)
            .Set("inputString", "Pickup" + side);

        var meshParent = Make(side + "ArmMesh", Vector3.zero, visuals);
        var shoulder = Make(side + "Shoulder", Vector3.zero, meshParent.transform);
        // The mesh elbow sits 0.4 above the shoulder, under the mesh parent.
        var meshElbow = Make(side + "Elbow", new Vector3(0, 0.4f, 0), shoulder.transform);
        // Held as object, the instance is changed in place by Set even if TransformMatcher is a
        // struct, and Array.SetValue then stores those values.
        var matcher = System.Activator.CreateInstance(matcherType);
        matcher.Set("MeshParent", meshParent.transform)
            .Set("MeshShoulder", shoulder.transform)
            .Set("MeshElbow", meshElbow.transform)
            .Set("PositionerParent", arm.transform)
            .Set("PositionerElbow", elbow.transform)
            .Set("PositionerHand", hand.transform);
        return matcher;
    }

    private static GameObject Make(string name, Vector3 localPosition, Transform parent = null, string tag = "Untagged")
    {
        var made = new GameObject(name) { tag = tag };
        // The parent is set before localPosition, so the offset given is relative to the parent
        // and not altered by the parent setter.
        made.transform.parent = parent;
        made.transform.localPosition = localPosition;
        return made;
    }

    /// <summary>
    /// Sets a serialized field, private or not, as Unity's loader does.
    /// </summary>
    private static T Set<T>(this T target, string field, object value)
    {
        // Searches the runtime type for the field, private ones included, but not private fields
        // declared in base classes. A wrong name gives null and a NullReferenceException.
        // Returning target allows chaining.
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
        return target;
    }
}
