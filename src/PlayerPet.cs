/*
 * Tracks the one summoned pet: its template, id, HP and spawn pose. SetPet looks up the template
 * by name and offsets the spawn point from the player's facing. It rejects the spawn when the
 * pet's water abilities don't match the player's water state, then snaps the point to the NavMesh
 * and sets id. A nonzero id marks a pet as present. HP changes pass through AddHP, which clamps
 * the value, writes it back to the player's pet collection and then either raises an HP update or
 * calls PetDie.
 */
using BelnoFen.Utility;
using UnityEngine;
using UnityEngine.AI;

public class PlayerPet
{
    public PlayerPetType type = PlayerPetType.GUARD;
    public Vector3 position;
    public Quaternion rotation;
    public int id;
    public string name;
    public NPCColorEnum color;
    public float HP = 0f;
    /// <summary>
    /// Returns zero without a template, so AddHP would then clamp HP to 0.
    /// </summary>
    public float MAX_HP { get { return template == null ? 0 : template.stats.max_hp; } }
    public bool IsInit { get { return id != 0; } }

    public NPCTemplate template = null;
    public bool isRiding;

    public void SetPet(string name, NPCColorEnum color, float hp, Vector3 position, Quaternion rotation)
    {
        // Any current pet is dismissed first, and its death event fires even if the new spawn is
        // rejected below.
        if (id != 0)
        {
            PetDie();
        }

        template = ParseObjects.instance.npcs.GetTemplateByName(name);
        LayerMask mask = LayerMask.GetMask("Terrain");

        RaycastHit hit;
        var forward = UserControlPerson.instance.transform.forward;

        // Casts a ray from the given position along the player's forward direction, up to the
        // stopping distance, against the Terrain layer only. If terrain blocks the ray, swimming
        // or underwater pets are placed behind the point and all others ahead of it. For example,
        // with distance 3, forward (0,0,1) and position (10,0,10), the result is (10,0,7) behind
        // or (10,0,13) ahead.
        if (template != null && Physics.Raycast(new Ray(position, forward), out hit, template.properties.stopping_distance, mask))
        {
            if (template.tame.canUnderwater || template.tame.canSwim)
            {
                this.position = position - forward * template.properties.stopping_distance;
            }
            else
            {
                this.position = position + forward * template.properties.stopping_distance;
            }
        }
        else
        {
            this.position = template == null ? position : position + forward * template.properties.stopping_distance;
        }

        this.rotation = rotation;
        this.name = name;
        this.color = color;

        // Without a template, the pose, name and color are stored but id stays 0, so IsInit stays
        // false.
        if (template == null)
            return;

        // The player in water needs canUnderwater or canBottom, and on water needs canSwim or
        // canBottom. On land, pets that can swim or go underwater are refused. A rejected spawn
        // leaves id at 0.
        if (UserControlPerson.instance.m_Character.inWater && !template.tame.canUnderwater && !template.tame.canBottom)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
            return;
        }

        if (UserControlPerson.instance.m_Character.onWater && !template.tame.canSwim && !template.tame.canBottom)
        {
            WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
            return;
        }

        if (!UserControlPerson.instance.m_Character.inWater && !UserControlPerson.instance.m_Character.onWater)
        {
            if (template.tame.canUnderwater || template.tame.canSwim)
            {
                WorldEvents.SystemMsg(Localization.GetText("#CannotDoItHere"));
                return;
            }
        }

        // The stopping distance is squared to form the random offset range. For example, 2 gives 4
        // and 16 as the arguments to GetRandomPoint.
        var delate = template.properties.stopping_distance;
        delate *= delate;

        // Makes up to 10 tries around the original position argument. The first sample that finds
        // the NavMesh within spawn_radius wins, and if every try fails the raycast-based position
        // is kept.
        for (int i = 0; i < 10; ++i)
        {
            Vector3 pos = position + MyUtils.GetRandomPoint(delate, delate * 4);

            NavMeshHit hit2;
            if (NavMesh.SamplePosition(pos, out hit2, template.properties.spawn_radius, NavMesh.AllAreas))
            {
                this.position = hit2.position;
                break;
            }
        }

        // Setting id marks the pet as spawned, and the events after it let listeners read the new
        // HP.
        id = template.npc_id;
        this.HP = hp;

        GPGSLogin.NewTameAnimals(id);
        WorldEvents.TameNewPet();
        WorldEvents.TamePetUpdateHP();
        Debug.Log(HP + " MAX_HP" + MAX_HP);
    }

    public void Load()
    {
        // Only rebuilds the template from an id that was already restored.
        template = ParseObjects.instance.npcs.GetTemplateById(id);

        WorldEvents.TameNewPet();
        WorldEvents.TamePetUpdateHP();
    }

    public void AddHP(float count = 0)
    {
        // While the admin infinite-stat flag is set, every HP change is skipped, including damage.
        if (PanelAdmin.InfinityStat)
            return;
        HP += count;
        // Keeps HP between 0 and MAX_HP. For example, 10 HP plus -15 clamps to 0 and triggers
        // PetDie.
        HP = Mathf.Clamp(HP, 0, MAX_HP);
        // template.name is the collection key, so a template is required here.
        MyPlayer.instance.petCollection.SetHP(template.name, HP);
        if (HP <= 0)
        {
            PetDie();   
        }
        else
            WorldEvents.TamePetUpdateHP();
    }

    public void Attacked(UniqueObject obj, float damage)
    {
        // Zero or negative damage is raised to 1, so every hit costs at least 1 HP.
        if (damage <= 0)
            damage = 1;
        AddHP(-damage);
        WorldEvents.PetAttacked(obj);
    }

    /// <summary>
    /// Does the same reset as PetDie but without raising the TamePetDie event.
    /// </summary>
    public void PetDieClose()
    {
        template = null;
        id = 0;
        HP = 0f;
        WorldEvents.TamePetUpdateHP();

        SceneController.instance.panelInteractionTame.PetDie();
    }

    public void PetDie()
    {
        // Raised before the template is cleared, so listeners still receive the dying pet's
        // template.
        WorldEvents.TamePetDie(template);
        template = null;
        id = 0;
        HP = 0f;
        WorldEvents.TamePetUpdateHP();

        SceneController.instance.panelInteractionTame.PetDie();
    }

    public string GetMaterialName()
    {
        // Builds a resource path from the template name and the color enum's name, so a template
        // is required.
        return string.Format("Materials/Dino/{0}_{1}", template.name, color);
    }
}
