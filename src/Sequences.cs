/*
 * Builds and starts a DOTween sequence on the target at startup, combining movement, rotation and
 * scaling into one looping animation.
 */
using DG.Tweening;
using UnityEngine;

public class Sequences : MonoBehaviour
{
    public Transform target;

    void Start()
    {
        Sequence s = DOTween.Sequence();

        s.Append(target.DOMoveY(2, 1));
        s.Join(target.DORotate(new Vector3(0, 135, 0), 1));
        // Runs after the one-second Y move and rotation, so at this point the sequence lasts 2
        // seconds.
        s.Append(target.DOScaleY(0.2f, 1));
        // The inserted X move starts at time 0 and spans the whole 2 seconds, moving 4 units
        // relative to the current position.
        s.Insert(0, target.DOMoveX(4, s.Duration()).SetRelative());
        s.SetLoops(4, LoopType.Yoyo);
    }
}
