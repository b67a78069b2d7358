/*
 * Links a pooled world object to its AnimalController. Start looks up the NPC template by typeId
 * and passes it to the controller, or logs and deactivates the object when the id is unknown.
 * Spawning and showing set the animal idle unless CheckOnBuilding hides it instead. Despawning
 * plays the death state and deactivates the object after the template's despawn_delay.
 */
using UnityEngine;

public class AnimalObject : UniqueObject {

    public NPCTemplate template;
       
    AnimalController animalController;

    public void Start() {
        template = ParseObjects.instance.npcs.GetTemplateById(typeId);
        if (template != null) {
            animalController = GetComponent<AnimalController>();
            animalController.SetTemplate(template);
        }
        else {
            MyDebug.LogError(typeId + " " + name);
            Despawn();
        }
    }
    
    public override void SpawnObject() {
        if (CheckOnBuilding()) {
            Hide();
            return;
        }

        base.SpawnObject();
        SetCollider(true);
        if (animalController != null) {
            animalController.SetIdle();
        }
    }

    public override void Show() {
        if (CheckOnBuilding()) {
            Hide();
            return;
        }

        base.Show();
        if (animalController != null) {
            animalController.SetIdle();
        }
    }
    
    public override void DespawnObject() {
        base.DespawnObject();
        SetCollider(false);
        if (animalController != null) {
            animalController.SetDie();
        }
        if(template != null)
            Invoke("Despawn", template.properties.despawn_delay);
        else 
            Invoke("Despawn", 1);
    }

    public override void DespawnObjectAfter(float time) {
        // Drops the despawn already queued by DespawnObject so only this delay applies.
        CancelInvoke();
        Invoke("Despawn", time);
    }


    private void Despawn() { 
        gameObject.SetActive(false);
    }
}
