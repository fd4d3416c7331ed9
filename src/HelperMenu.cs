/*
 * Switches a help menu between its core, card and deck pages with a cross-fade. Each open method
 * stops any fade still running, then starts one changeSection run whose midpoint leaves exactly
 * one of the three sections active. The running fade is kept in fading_coroutine so the next
 * request can cancel it.
 */
using System;
using UnityEngine;
using GaldeRex.Coroutines;
using System.Collections;
using static GaldeRex.Extensions;
using GaldeRex;

public class HelperMenu : ChoiceMenu
{
    [Header("HM-References")]
    [SerializeField]
    private GameObject core_section;
    [SerializeField]
    private GameObject card_section;
    [SerializeField]
    private GameObject deck_section;
    [SerializeField]
    private CanvasGroup section_group;

    private Maybe<Coroutine> fading_coroutine = new Maybe<Coroutine>();

    public void openCoreSection()
    {
        // Stopping the previous fade first keeps two runs from fighting over the group's alpha and
        // toggling sections out of order.
        CoroutineLibrary.stopCoroutineIfSome(fading_coroutine, this);
        fading_coroutine = CoroutineLibrary.start(fading_coroutine, changeSection(() =>
        {
            card_section.SetActive(false);
            deck_section.SetActive(false);
            core_section.SetActive(true);
        }), this);
    }

    public void openCardSection()
    {
        CoroutineLibrary.stopCoroutineIfSome(fading_coroutine, this);
        fading_coroutine = CoroutineLibrary.start(fading_coroutine, changeSection(() =>
        {
            card_section.SetActive(true);
            deck_section.SetActive(false);
            core_section.SetActive(false);
        }), this);
    }

    public void openDeckSection()
    {
        CoroutineLibrary.stopCoroutineIfSome(fading_coroutine, this);
        fading_coroutine = CoroutineLibrary.start(fading_coroutine, changeSection(() =>
        {
            card_section.SetActive(false);
            deck_section.SetActive(true);
            core_section.SetActive(false);
        }), this);
    }

    private IEnumerator changeSection(Action _mid_call)
    {
        // Fades out in 0.2 seconds, swaps sections while nothing is visible, then fades back in
        // over 0.5 seconds.
        yield return CoroutineLibrary.fadeGroup(section_group, 0f, 0.2f, easeInOutFunc);
        _mid_call();
        yield return CoroutineLibrary.fadeGroup(section_group, 1f, 0.5f, easeInOutFunc);
    }
}
