/*
 * Shows a score pin by easing its active child's scale up to 1 over the given duration.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using static GaldeRex.Extensions;

public class ScorePinUI : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform active;

    public void activateImage(float _duration)
        => CoroutineLibrary.start(CoroutineLibrary.scaleTransform(active, 1f, _duration, easeInOutFunc), this);
}
