/*
 * Bundles fifteen GameObject references into one serializable value type with no behaviour of its
 * own; because it is a struct, assigning it copies it, so changing a field of a copy leaves the
 * original unchanged.
 */
using System;
using UnityEngine;

// The island's controls that the tutorial hides, shows and points at (SceneController.tutorialObject).
[Serializable]
public struct TutorialObjectStruct
{
	public GameObject btnInventory;
	public GameObject BtnAction;
	public GameObject BtnJump;
	public GameObject BtnRun;
	public GameObject PanelFastInventory;
	/// <summary>
	/// bntbuild and BuildButton are separate fields, so each must be assigned on its own.
	/// </summary>
	public GameObject bntbuild;
	public GameObject SpecialButton;
	public GameObject BtnSettings;
	public GameObject panelJoystick;
	public GameObject PanelSliders;
	public GameObject BtnRoulette;
	public GameObject BtnOpenOffer;
	public GameObject BtnSwitchCamera;
	public GameObject MountButton;
	public GameObject BuildButton;
}
