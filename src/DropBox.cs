/*
 * Serializable record of one dropped container: its id, world position and item stacks, with
 * ToString listing them all, one stack per line.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DropBox {
    public int id;
    public SerializableVector3 position;
    public List<SavePlayerItems> items = new List<SavePlayerItems>();

    public override string ToString () {
        string data = string.Empty;
        data += " id " + id;
        data += "position " + position;
        foreach (var item in items) {
            data += " \n" + item;
        } 
        return data;
    } 
}
