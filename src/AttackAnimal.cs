/*
 * Holds one animal's combat state: remaining hp and the items credited by hits, which
 * AnimalsManager.AddItem turns into awards.
 */
using System.Collections.Generic;

public class AttackAnimal {
    public int hp;
    public NPCTemplate template;
    public List<ResourceAddItem> additem = new List<ResourceAddItem>();
}
