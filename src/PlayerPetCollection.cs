/*
 * Keeps the tamed pets keyed by template name, each with a stored HP and a set of bought colors.
 * Buying adds a pet once at full HP with its first color, and later colors are appended. CallPet
 * spawns a stored pet through the player's PlayerPet using the stored HP, and PlayerPet writes HP
 * back through SetHP. Taming, calling and resurrecting each record an atomic action stamped with
 * the player's position and network UTC time.
 */
using System.Collections.Generic;
using BelnoFen.Utility;
using Survival.Obritra;
using UnityEngine;

public class PlayerPetCollection
{
    public Dictionary<string, TamePetsInfo> pets = new Dictionary<string, TamePetsInfo>();

    public bool isTame(string name)
    {
        return pets.ContainsKey(name);
    }

    /// <summary>
    /// Untamed names count as not dead, and a tamed pet counts as dead at HP 0 or below.
    /// </summary>
    public bool isDie(string name)
    {
        if (!isTame(name))
            return false;
        return pets[name].HP <= 0f;
    }

    public void Buy(ShopTemplateActionsPet[] newPets)
    {
        if (newPets == null || newPets.Length == 0)
            return;
        foreach (var newPet in newPets)
        {
            // Each entry is looked up by name and bought with its listed color, and already tamed
            // pets are skipped inside BuyPet.
            var npc = ParseObjects.instance.npcs.GetTemplateByName(newPet.name);
            BuyPet(npc, newPet.color);
        }
    }

    public void BuyPet(NPCTemplate template, NPCColorEnum color = NPCColorEnum.NORMAL)
    {
        // Taming an owned pet again does nothing, which also keeps pets.Add from throwing on an
        // existing key.
        if (isTame(template.name))
            return;

        Analytics.DinoTame(template.name);

        // The action is recorded only inside an island scene, but the pet is added either way.
        if (SceneIsland.instance != null)
        {
            AtomicActionChecker.AddAction(new AtomicAccustom
            {
                Position = new Coordinate
                    { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
                Time = MyNetworkTime.Instance.GetTimeUTC(),
                What = new ActionEntityWhatDino
                {
                    Name = template.name,
                    Amount = 1,
                },
            });
        }


        // A new pet starts at its template's max HP, with the chosen color as its first bought
        // color.
        var data = new TamePetsInfo();
        data.HP = template.stats.max_hp;
        data.buyColor.Add(color);

        pets.Add(template.name, data);
    }


    public bool isBuyColor(string name, NPCColorEnum color)
    {
        if (!isTame(name))
            return false;
        return pets[name].buyColor.Contains(color);
    }

    public void BuyColor(string name, NPCColorEnum color)
    {
        // A color that is already owned is ignored, so the analytics event fires once per color.
        if (isBuyColor(name, color))
            return;

        Analytics.DinoColor(name, color);
        pets[name].buyColor.Add(color);
    }

    public void CallPet(string name, NPCColorEnum color)
    {
        if (!isTame(name))
            return;

        // The stored HP is carried into the spawned pet, so damage persists between calls.
        TamePetsInfo take = pets[name];
        Quaternion rotation = UserControlPerson.instance.transform.rotation;
        Vector3 position = UserControlPerson.instance.transform.position;

        // The action is recorded before SetPet, so it is logged even when the spawn is rejected.
        AtomicActionChecker.AddAction(new AtomicCallPet
        {
            Position = new Coordinate
                { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatDino
            {
                Name = name,
                Amount = 1,
            },
        });

        MyPlayer.instance.pet.SetPet(name, color, take.HP, position, rotation);
    }

    /// <summary>
    /// Returns 0 for unknown names, the same value a dead pet has.
    /// </summary>
    public float GetHP(string name)
    {
        if (pets.ContainsKey(name))
        {
            return pets[name].HP;
        }

        return 0;
    }

    /// <summary>
    /// Unknown names are ignored, and the value is stored without clamping.
    /// </summary>
    public void SetHP(string name, float value)
    {
        if (pets.ContainsKey(name))
        {
            pets[name].HP = value;
        }
    }

    public void Resurrect(NPCTemplate npc)
    {
        // Outside an island scene this does nothing: no heal, no event and no action.
        if (SceneIsland.instance == null)
        {
            return;
        }

        Analytics.DinoResurrect(npc.name);

        // Full HP is restored before the resurrect event, so listeners read the healed value.
        SetHP(npc.name, npc.stats.max_hp);
        WorldEvents.TamePetResurrect(npc);

        AtomicActionChecker.AddAction(new AtomicResurrect
        {
            Position = new Coordinate
                { X = SceneIsland.instance.player.position.x, Z = SceneIsland.instance.player.position.z },
            Time = MyNetworkTime.Instance.GetTimeUTC(),
            What = new ActionEntityWhatDino
            {
                Name = npc.name,
                Amount = 1,
            },
        });
    }
}
