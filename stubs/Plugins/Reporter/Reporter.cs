// Stand-in for the Reporter in-game log viewer asset, written from the calls src/ makes; it draws nothing.
using UnityEngine;

public class Reporter : MonoBehaviour
{
    public void OnGUIDraw() { }
}
