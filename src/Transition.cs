using System;
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine;

/// <summary>
/// Fades a full screen cover in, blocking input, then runs the scene change it was given.
/// </summary>
public class Transition : MonoBehaviour
{
    [Header("References")]
    [SerializeField] private CanvasGroup cover;

    [Header("Settings")]
    [SerializeField] private float duration = 0.5f;

    public void startLevelTransition(Action _on_covered)
    {
        cover.blocksRaycasts = true;
        CoroutineLibrary.start(cover.fadeGroup(1, duration, Extensions.easeInOutFunc, _on_covered), this);
    }
}
