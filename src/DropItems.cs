/*
 * Handles two events. Overload drops are placed five units ahead of and above the player and
 * passed to the player's DropBoxManager. Each announced box gets a spawned prefab tagged with its
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropItems : MonoBehaviour {
    public Transform Player;
    public GameObject Box;

    private void OnEnable()
    {
        Events.instance.AddListener<EventPlayerDropItem>(OverloadEventListener);
        Events.instance.AddListener<EventDropItem> (DropItemEventListener);
    }

    private void OnDisable()
    {
        Events.instance.RemoveListener<EventPlayerDropItem>(OverloadEventListener);
        Events.instance.RemoveListener<EventDropItem>(DropItemEventListener);
    }

    void OverloadEventListener (EventPlayerDropItem args) {
        DropOverload(args.items);
    }

    void DropItemEventListener(EventDropItem args)
    {
        SetBox (args.box);
    }

    void DropOverload(List<SavePlayerItems> items) {
        if (items == null) {
            return;
        }

        Vector3 position = Player.position + Player.forward * 5f + Player.up * 5f;
        MyPlayer.instance.dropBox.PlayerDropItem(items, position);
    }

    void SetBox (DropBox box) {
        GameObject bx = Instantiate(Box, box.position, Box.transform.rotation) as GameObject;
        bx.GetComponent<DropboxController>().Set  (box.id);

        // Boxes snap to terrain only while the character is neither in nor on water; otherwise
        // they stay at the stored position.
        if (!UserControlPerson.instance.m_Character.inWater && !UserControlPerson.instance.m_Character.onWater) {
            MEditor.Helper.SetOnTerrain.Set(bx.transform, 10f, true, 0f);
        }
    }
}
