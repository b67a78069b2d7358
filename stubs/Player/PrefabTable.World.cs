// The island's resource and animal prefabs (prefab/Resources/<name>, prefab/Dinos/<name>), as the Resources folder held them:
// tag and layer, a collider of the object's size, and for animals the animator driver, the sounds and the danger sphere.
using UnityEngine;
using UnityEngine.AI;

public static partial class PrefabTable
{
    // A resource: its body collider (a tree is tall, a bush and a boulder are low), tagged so that a tap or the auto-target
    // can select it.
    static void Resource(Build b, ResourcesTemplate res)
    {
        float h = res.type == WeaponType.Axe ? 12f : 2f;
        var go = b.Root(res.name, typeof(BoxCollider), typeof(MeshRenderer), typeof(ResourceObject)).Tagged("Resources")
            .Set<ResourceObject>(r => r.typeId = res.resource_id)
            .Set<BoxCollider>(c => { c.center = new Vector3(0, h / 2, 0); c.size = new Vector3(2, h, 2); });
        go.layer = LayerMask.NameToLayer("Resources");
    }

    // An animal: AnimalComponentManager.SetNPC or SetPet adds its controller; the danger sphere (sized from the template
    // by SetTemplate) collects its targets; raycasts pass the sphere by.
    static void Animal(Build b, NPCTemplate npc)
    {
        var go = b.Root(npc.name, typeof(NavMeshAgent), typeof(Animator), typeof(CapsuleCollider), typeof(AnimalObject), typeof(AnimalAnimator),
                typeof(AnimalComponentManager), typeof(Rigidbody))
            .Set<AnimalObject>(a => a.typeId = npc.npc_id)
            .Set<Animator>(a => a.runtimeAnimatorController = DinoController())
            // A kinematic body (PetController reads it; it makes the danger sphere report what enters it).
            .Set<Rigidbody>(r => r.isKinematic = true)
            .Set<CapsuleCollider>(c => { c.center = new Vector3(0, 1, 0); c.height = 2; c.radius = 1; });
        go.layer = LayerMask.NameToLayer("NPC");
        var sphere = go.Add("AutoTarget", typeof(SphereCollider), typeof(AnimalsAutoTarget)).Set<SphereCollider>(s => s.isTrigger = true);
        sphere.layer = 2;
        go.Add("Sound", typeof(NPCSound));
    }
}
