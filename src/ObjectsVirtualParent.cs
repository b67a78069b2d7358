using System.Collections.Generic;
using UnityEngine;

public class ObjectsVirtualParent : MonoBehaviour
{
  public GameObject       realParent;
  public int              startIndex;
  public int              count;
  public GameObject[]     virtualChildren;


  /// <summary>
  /// On the first enable with an empty array, collects count children of realParent starting at
  /// startIndex and caches them. Every enable then shows them and every disable hides them.
  /// </summary>
  void OnEnable() {
    if (virtualChildren.Length == 0) {
      List<GameObject> vc = new List<GameObject>();
      // startIndex plus count must not exceed realParent's child count, or GetChild throws.
      for (int i = startIndex; i < startIndex + count; i++) {
        vc.Add(realParent.transform.GetChild(i).gameObject);
      }
      virtualChildren = vc.ToArray();
    }
    foreach (GameObject o in virtualChildren) {
      o.SetActive(true);
    }
  }
  void OnDisable() {
    foreach (GameObject o in virtualChildren) {
      o.SetActive(false);
    }
  }

  void Start () {
	
  }

  void Update () {
	
  }
}
