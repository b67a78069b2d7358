// The dinosaurs' animator controller (an asset of their prefabs): a state for each AnimalAnimator.AnimState, entered
// when the "State" parameter takes its value, by a cross-fade that is not interrupted (Unity's default transition).
// The clips' animation events (OnAttackStart, OnAttack, ...) are the host's calls.
using System;
using System.Linq;
using UnityEngine;

public static partial class PrefabTable
{
    static readonly string[] DinoStates = { "Idle", "Sleep", "Eat", "Walk", "Run", "Attack", "Die" };
    const float DinoClipLength = 1f, DinoFade = 0.25f;

    static RuntimeAnimatorController DinoController() => new RuntimeAnimatorController
    {
        animationClips = DinoStates.Select(n => new AnimationClip { name = n, length = DinoClipLength }).ToArray(),
        transitions = a =>
        {
            int state = a.GetInteger("State");
            if (a.IsInTransition(0) || state < 0 || state >= DinoStates.Length) return;
            if (!a.GetCurrentAnimatorStateInfo(0).IsName(DinoStates[state])) a.CrossFadeInFixedTime(DinoStates[state], DinoFade, 0);
        },
    };
}
