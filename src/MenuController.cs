using System.Collections;
using GaldeRex;
using GaldeRex.Coroutines;
using UnityEngine;

/// <summary>
/// A menu shown through its canvas group. It takes input once its opening animation has ended and
/// lets input through while closed. Subclasses change the animations or add to opening and closing.
/// </summary>
public class MenuController : MonoBehaviour
{
    [Header("Menu")]
    [SerializeField] protected CanvasGroup menu_group;
    [SerializeField] private bool start_open;
    [SerializeField] private float fade_duration = 0.25f;

    public bool is_open { get; private set; }
    public bool is_open_and_interactable => is_open && menu_group.interactable;

    private Maybe<Coroutine> animation_coroutine = new Maybe<Coroutine>();

    private void Awake()
    {
        is_open = start_open;
        menu_group.interactable = start_open;
        menu_group.blocksRaycasts = start_open;
    }

    public void openMenu()
    {
        if (is_open) return;
        is_open = true;
        onMenuOpen();
    }

    public void closeMenu()
    {
        if (!is_open) return;
        is_open = false;
        onMenuClose();
    }

    /// <summary>
    /// Opens _menu over this one, which stays open underneath.
    /// </summary>
    public void openNewMenu(MenuController _menu) => _menu.openMenu();

    protected virtual void onMenuOpen()
    {
        menu_group.blocksRaycasts = true;
        playAnimation(openingMenuAnimation().addCallback(() => menu_group.interactable = true));
    }

    protected virtual void onMenuClose()
    {
        menu_group.interactable = false;
        menu_group.blocksRaycasts = false;
        playAnimation(closingMenuAnimation());
    }

    protected virtual IEnumerator openingMenuAnimation()
    {
        yield return menu_group.fadeGroup(1, fade_duration);
    }

    protected virtual IEnumerator closingMenuAnimation()
    {
        yield return menu_group.fadeGroup(0, fade_duration);
    }

    private void playAnimation(IEnumerator _animation)
    {
        // A new animation replaces a running one, so a quick reopen does not fight a fade out.
        animation_coroutine = CoroutineLibrary.stopCoroutineIfSome(animation_coroutine, this);
        animation_coroutine = CoroutineLibrary.start(animation_coroutine, _animation, this);
    }
}
