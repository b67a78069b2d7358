/*
 * Flips TurnOff's own active flag, based on whether it is active in the hierarchy.
 */
using UnityEngine;

public class DisableUI : MonoBehaviour 
{

	public GameObject TurnOff;


	public void SwitchState()
	{
		TurnOff.SetActive(!TurnOff.activeInHierarchy);
	}
}
