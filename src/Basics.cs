using DG.Tweening;
using UnityEngine;

public class Basics : MonoBehaviour {
    public Transform cubeA;
    public Transform cubeB;

    /// <summary>
    /// Both cubes yoyo endlessly between their start and an offset of (-2, 2, 0); cube B does it
    /// through the generic getter/setter To call.
    /// </summary>
    void Start() {
        // Global Setup
        DOTween.Init(false, true, LogBehaviour.ErrorsOnly);

        // Using some shortcuts and the base "To" method

        // Using extension methods on targets
        // Move object A
        cubeA.DOMove(new Vector3(-2, 2, 0), 1f)
            .SetRelative()
            .SetLoops(-1, LoopType.Yoyo);

        // Move object B
        DOTween.To(() => cubeB.position, x => cubeB.position = x, new Vector3(-2, 2, 0), 1f)
               .SetRelative()
               .SetLoops(-1, LoopType.Yoyo);
    }
}
