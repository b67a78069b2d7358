/*
 * Empty MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class SaveData : MonoBehaviour {

    void Start () {
        
    }
	
	void Update () {
        
    }
}
