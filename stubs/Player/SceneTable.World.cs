// The island's world in the scene table: the terrain under the spawn point, a sea beside it, the player's two models (the animators whose
// animation events and root motion reach the character), the action button's click, and the world cells that
// WorldToCellLoad streams in (what the editor's "Load from file" left serialized in the scene: a tree, a boulder, three apple
// bushes and one animal of each wild kind, around the spawn point).
using System.Collections.Generic;
using BelnoFen.Game.Utility.WorldCell;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    // The land speed of the character's run clip at Forward 1 (units a second); root motion gives it the animator's Forward share.
    public const float RunClipSpeed = 6f;

    // Where the world's objects stand, as offsets from GetSpawnPoint on the terrain (the player faces +z there).
    public static readonly (string name, Vector3 offset)[] WorldResources =
    {
        ("Tree", new Vector3(0, 0, 4)), ("Boulder", new Vector3(5, 0, 0)), ("AppleBush", new Vector3(-5, 0, 0)),
        // Two more bushes beside it: the first quest asks for three apples, and a bush gives one before it despawns.
        ("AppleBush", new Vector3(-5, 0, 2.5f)), ("AppleBush", new Vector3(-5, 0, -2.5f)),
    };
    public static readonly (string name, Vector3 offset)[] WorldAnimals =
    {
        ("Lion", new Vector3(40, 0, -40)), ("Litopterna", new Vector3(0, 0, -40)), ("Galimim", new Vector3(-40, 0, -40)),
    };

    public static readonly Vector3 SeaOffset = new Vector3(0, 0, 100);
    public const float SeaDepth = 20f;

    static void IslandWorld(Build b, GameObject player, GameObject island, PanelInteraction action)
    {
        // Root motion: the run clip carries the character forward by the animator's Forward amount at the animator's speed.
        Animator.rootMotionSource = a => a.transform.forward * (a.GetFloat("Forward") * RunClipSpeed * a.speed * Time.deltaTime);

        Vector3 spawn = GetSpawnPoint.GetPoint();
        float top = spawn.y - 0.3f;
        var terrain = b.Root("Terrain", typeof(BoxCollider)).Tagged("Map");
        terrain.layer = LayerMask.NameToLayer("Terrain");
        terrain.transform.position = new Vector3(spawn.x, top - 0.5f, spawn.z);
        terrain.GetComponent<BoxCollider>().size = new Vector3(2000, 1, 2000);

        // A sea north of the spawn: its surface 20 above the ground (the water line CheckWaterStatus reads from the object),
        // wide enough that a swimmer called at its middle lands in it (PlayerPet.SetPet: up to 4 × stopping distance² away).
        var sea = b.Root("Sea", typeof(BoxCollider)).Tagged("Water");
        sea.layer = LayerMask.NameToLayer("Water");
        sea.transform.position = new Vector3(spawn.x + SeaOffset.x, top + SeaDepth, spawn.z + SeaOffset.z);
        sea.Set<BoxCollider>(c => { c.isTrigger = true; c.size = new Vector3(140, 0.1f, 140); });

        // The character: pivot at the feet; the two models carry the animators and the animation-event receiver.
        player.GetComponent<CapsuleCollider>().center = new Vector3(0, 1, 0);
        var character = player.GetComponent<ThirdPersonCharacter>();
        character.modelThird = player.Add("modelThird", typeof(Animator), typeof(ShootControllerCharacter));
        character.modelFirst = player.Add("modelFirst", typeof(Animator), typeof(ShootControllerCharacter)).Inactive();
        character.m_AnimatorThird = character.modelThird.GetComponent<Animator>();
        character.m_AnimatorFirst = character.modelFirst.GetComponent<Animator>();
        // The weapon switch, whose take animation's events both models pass on.
        var equipment = player.Add("EquipmentManager", typeof(EquipmentManager)).GetComponent<EquipmentManager>();
        character.modelThird.GetComponent<ShootControllerCharacter>().equipmentManager = equipment;
        character.modelFirst.GetComponent<ShootControllerCharacter>().equipmentManager = equipment;
        player.Field<ThirdPersonCharacter>("m_GroundCheckRadius", 0.5f);
        // The camera orbits the pivot behind the character's head (first person: at the eyes).
        character.CameraPaviotThird = player.Add("CameraPaviotThird").transform;
        character.CameraPaviotThird.localPosition = new Vector3(0, 1.8f, 0);
        character.CameraPaviotFirst = player.Add("CameraPaviotFirst").transform;
        character.CameraPaviotFirst.localPosition = new Vector3(0, 1.6f, 0.2f);
        var camera = b.Roots.Find(r => r.GetComponent<ThirdPersonCameraController>() != null);
        camera.Set<ThirdPersonCameraController>(c => { c.m_cam = camera.transform; c.rotationSpace = character.CameraPaviotThird; });
        // The auto-target's sphere (what walks into it can be selected); raycasts pass it by.
        var reach = player.Add("AutoTarget", typeof(SphereCollider));
        reach.layer = 2;
        reach.Set<SphereCollider>(s => { s.isTrigger = true; s.radius = 10; });

        action.btnAction = action.gameObject.Add("btnAction", typeof(Image), typeof(Button)).GetComponent<Button>();
        action.btnAction.onClick.AddListener(action.BtnActionClick);
        var hud = action.transform.parent.gameObject;
        // In water the swim buttons (up first: its trigger is switched off on the surface) replace the jump button.
        GameObject Swim(string name, UnityEngine.Events.UnityAction down)
        {
            var go = hud.Add(name, typeof(Image), typeof(UnityEngine.EventSystems.EventTrigger)).Inactive();
            OnEvent(go, UnityEngine.EventSystems.EventTriggerType.PointerDown, down);
            OnEvent(go, UnityEngine.EventSystems.EventTriggerType.PointerUp, action.BtnMovePointerUp);
            return go;
        }
        action.SwimmingActive = new[] { Swim("BtnSwimUp", action.BtnMoveUpPointerDown), Swim("BtnSwimDown", action.BtnMoveDownPointerDown) };
        action.GroundAvtive = new[] { hud.transform.Find("BtnJump").gameObject };
        HudFastSlots(hud);
        HudSurvival(hud, player);

        island.Add("SpawnResourceController", typeof(SpawnResourceController));
        island.Add("SpawnAnimalController", typeof(SpawnAnimalController)).Set<SpawnAnimalController>(s => s.spawnControllerType = UniqueObjectType.Animal);

        // The world cells, as WorldCellSave baked them and WorldToCellLoad's "Load from file" put them into the scene.
        var world = b.Root("World", typeof(WorldToCellLoad));
        var points = new WorldToCellPointCollection();
        points.InitSize(spawn - new Vector3(500, 0, 500), spawn + new Vector3(500, 0, 500));
        var resources = new List<WorldUniqueObjectTemplate>();
        foreach (var (name, offset) in WorldResources)
        {
            var t = System.Array.Find(ParseObjects.instance.resources.Resources, r => r.name == name);
            resources.Add(new WorldUniqueObjectTemplate(UniqueId(t.resource_id, resources.Count), name, At(top, offset), Quaternion.identity, Vector3.one));
        }
        var animals = new List<WorldUniqueObjectTemplate>();
        foreach (var (name, offset) in WorldAnimals)
        {
            var t = System.Array.Find(ParseObjects.instance.npcs.NPCs, n => n.name == name);
            animals.Add(new WorldUniqueObjectTemplate(t.npc_id * 10 + animals.Count, name, At(top, offset), Quaternion.identity, Vector3.one));
        }
        points.AddUniqueObjects(resources);
        points.AddAnimalObjects(animals);
        world.Set<WorldToCellLoad>(w =>
        {
            w.WorldObject = world.transform;
            w.TargetPoint = player.transform;
            w.worldPoint = points;
            w.dictResourcesCell = new WorldCell[points.cellInfo.Count];
            for (int i = 0; i < w.dictResourcesCell.Length; i++)
                w.dictResourcesCell[i] = new WorldCell { info = points.cellInfo[i], parent = world.transform };
            points.cellInfo = null;
            w.isInit = true;
        });
    }

    static Vector3 At(float top, Vector3 offset)
    {
        Vector3 spawn = GetSpawnPoint.GetPoint();
        return new Vector3(spawn.x + offset.x, top, spawn.z + offset.z);
    }

    // The editor numbered the island's objects by type (SetUniqueIdResources): type t owns t * RANGE ...
    static int UniqueId(int type, int n) => SurvivalClient.EditorHelper.SetUniqueIdResources.GetMinValue(type) + n + 1;

    // The bow's arrow models (named as the arrow items) and the point arrows leave from; the death panel and its two buttons;
    // the HP and food refill buttons beside the bars and their ad offer (yes watches a rewarded video).
    static void HudSurvival(GameObject hud, GameObject player)
    {
        var shoot = player.GetComponent<ShootController>();
        shoot.arrowPointT = player.Add("arrowPointT").transform;
        shoot.arrowPointT.localPosition = new Vector3(0.3f, 1.4f, 0.5f);
        shoot.arrowPointF = shoot.arrowPointT;
        shoot.arrowsT = new[] { shoot.arrowPointT.gameObject.Add("Arrow").Inactive().transform };
        shoot.arrowsF = shoot.arrowsT;

        var scene = hud.transform.parent.GetComponent<SceneController>();
        var dieGo = hud.transform.parent.gameObject.Add("PanelDie", typeof(Image), typeof(Survival.Interface.Game.Die.PanelDie)).Inactive();
        var die = dieGo.GetComponent<Survival.Interface.Game.Die.PanelDie>();
        die.btnResurrect = Press(dieGo, "btnResurrect", die.BtnResurrectClick);
        die.btnMoveToPoint = Press(dieGo, "btnMoveToPoint", die.BtnMoveToPointClick);
        scene.panelDie = die;

        // The hit markers' templates (images that flash where the player or the pet is hit).
        var attacked = hud.GetComponentInChildren<Survival.Interface.Game.PlayerAttacked.PanelPlayerAttacked>(true);
        attacked.playerTemplate = attacked.gameObject.Add("PlayerTemplate", typeof(Image), typeof(Survival.Interface.Game.PlayerAttacked.PanelPlayerAttackedImage))
            .Inactive().GetComponent<Survival.Interface.Game.PlayerAttacked.PanelPlayerAttackedImage>();
        attacked.petTemplate = attacked.gameObject.Add("PetTemplate", typeof(Image), typeof(Survival.Interface.Game.PlayerAttacked.PanelPlayerAttackedImage))
            .Inactive().GetComponent<Survival.Interface.Game.PlayerAttacked.PanelPlayerAttackedImage>();

        var sliders = hud.GetComponentInChildren<SlidersController>(true);
        sliders.HPAddButton = Press(sliders.gameObject, "HPAddButton", sliders.AddHPButton).gameObject;
        sliders.FoodAddButton = Press(sliders.gameObject, "FoodAddButton", sliders.AddFoodButton).gameObject;
        sliders.petHPAddButton = Press(sliders.gameObject, "petHPAddButton", sliders.AddPetHPButton).gameObject;
        sliders.panelAddStat = sliders.gameObject.Add("panelAddStat", typeof(Image)).Inactive();
        Press(sliders.panelAddStat, "BtnAddStatYes", sliders.BtnAddStatYes);
        Press(sliders.panelAddStat, "BtnAddStatNo", sliders.BtnAddStatNo);
    }
}
