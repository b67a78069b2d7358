/*
 * Grants a skill from an altar once. On start, Load turns off its triggers and particle effect if
 * the player already owns the skill, and ActivateButton unlocks the skill, announces it and then
 * turns the altar off.
 */
using UnityEngine;

public class AltarController : MonoBehaviour {

	public SkillsEnum skill;
	public ParticleSystem spiral;

	void Start () {
		Load();
	}

	public void Load() 
	{
		// OpenMap altars are never switched off on load, so they stay usable each time the scene
		// starts.
		if(skill != SkillsEnum.OpenMap)
			SetActive(!MyPlayer.instance.skills.GetSkillActive(skill));
	}

	public void ActivateButton() {
		if(skill == SkillsEnum.OpenMap) {
			WorldEvents.SystemMsg(Localization.GetText("#MapPartOpen"));
		} else {
			MyPlayer.instance.skills.SetSkillActive(skill, true);
			WorldEvents.SystemMsg(Localization.GetText("#NewSkillUnlock"));
		}
		
		WorldEvents.NewSkill(skill);
		spiral.Stop();
		SetActive(false);
    }

	void SetActive(bool value){
		foreach(var col in GetComponents<Collider>())
			if(col.isTrigger)
				col.enabled = value;
		foreach(var col in GetComponentsInChildren<Collider>())
			if(col.isTrigger)
				col.enabled = value;
		
		if(value)
			spiral.Play();
		else
			spiral.Stop();
		
		// Disabling the component itself as well as the triggers.
		enabled = value;
	}
}
