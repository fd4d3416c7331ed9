/*
 * Lays out one pin per point of a level's maximum score, then reveals the achieved pins with a
 * sound at each step. createPins builds mirrored left and right pairs, outermost first, followed
 * by one or two centre pins. activatePins lights pairs in that order and the remaining pins
 * together at the end. Each sound call passes whether every pin is now lit.
 */
using UnityEngine;
using GaldeRex.Coroutines;
using GaldeRex;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using static GaldeRex.Extensions;
using System;

public class ScorePinHandler : MonoBehaviour
{
    [Header("References")]
    [SerializeField]
    private Transform score_parent;

    [Header("Prefabs")]
    [SerializeField]
    private ScorePinUI score_pin_prefab;

    [Header("Settings")]
    [SerializeField]
    private Vector2 offset;
    [SerializeField]
    private Vector3 offset_on_even;

    [Header("Audio Callback")]
    [SerializeField]
    private UnityEvent<bool> play_score_pin_sound;
    
    public void createPinsAnimation(int _max, int _achieved)
    {
        // Raising _max to _achieved ensures there are at least as many pins as need lighting.
        if (_achieved > _max) _max = _achieved;
        CoroutineLibrary.start(activatePins(createPins(_max), _achieved), this);
    }

    /// <summary>
    /// Dynamically creates the correct amount of pins through prefabs and returns them as an enumerable object 
    /// </summary>
    /// <param name="_score">the target score of the level, equal to the max score possible</param>
    /// <returns></returns>
    private List<ScorePinUI> createPins(int _score)
    {
        // Odd scores use (s-1)/2 side pairs plus one centre pin, and even scores use (s-2)/2 pairs
        // plus two, so 5 gives 2 pairs + 1 and 4 gives 1 pair + 2. A score of 0 gives -1 pairs and
        // still makes two centre pins.
        int sets = (_score % 2) == 1 ? (_score - 1) / 2 : (_score - 2) / 2;
        List<ScorePinUI> pins = new List<ScorePinUI>();
        for (int i = 0; i < sets; i++)
            for (int j = -1; j < 2; j += 2)
            {
                ScorePinUI score_pin = createPin(score_parent);
                Vector3 score_pos = score_pin.transform.localPosition;
                // Pair i sits at x = ±offset.x·(sets-i), left first; pairs where sets-i is even
                // are lowered by offset.y, giving a zigzag.
                score_pos.x = offset.x * (sets - i) * j;
                score_pos.y -= offset.y * ((sets - i + 1) % 2);
                score_pin.transform.localPosition = score_pos + ((_score % 2) == 0 ? offset_on_even : Vector3.zero);
                pins.add(score_pin);
            }
        // An odd score runs only i = -1 for one centre pin at y = -offset.y; an even score also
        // runs i = 1 for a second at +offset.y. x is kept from the prefab.
        for (int i = -1; i < ((_score % 2) == 0 ? 2 : 0); i += 2)
        {
            ScorePinUI score_pin = createPin(score_parent);
            Vector3 score_pos = score_pin.transform.localPosition;
            score_pos.y = offset.y * i;
            score_pin.transform.localPosition = score_pos + ((_score % 2) == 0 ? offset_on_even : Vector3.zero);
            pins.add(score_pin);
        }

        return pins;
    }

    private IEnumerator activatePins(List<ScorePinUI> _pins, int _to_show)
    {
        yield return CoroutineLibrary.wait(0.5f);
        // When every pin is earned, the centre pins are held back for the finale; otherwise the
        // count is rounded down to even. For 5 of 5, pairs (0,1) and (2,3) light, then pin 4 alone
        // with true. For 3 of 5, pair (0,1) lights, then pin 2 with false.
        int to_activate = (_pins.Count == _to_show) ? _to_show - ((_to_show % 2 == 1) ? 1 : 2) : _to_show - (_to_show % 2);
        for (int i = 0; i + 1 < to_activate; i += 2)
        {
            _pins[i].activateImage(0.25f);
            _pins[i + 1].activateImage(0.25f);
            // True only when this pair is the last two pins of the whole set.
            play_score_pin_sound.Invoke((i + 2 == _pins.Count));
            yield return CoroutineLibrary.wait(0.5f);
        }
        if (to_activate != _to_show)
        {
            for (int i = to_activate; i < _to_show; i++)
                _pins[i].activateImage(0.25f);
            play_score_pin_sound.Invoke(_to_show >= _pins.Count);
            yield return CoroutineLibrary.wait(0.25f);
        }       
    }

    private ScorePinUI createPin(Transform _parent) => Instantiate(score_pin_prefab, _parent);
}
