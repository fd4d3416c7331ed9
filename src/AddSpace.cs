/*
 * A board marker that sits on a grid cell and pulses its sprite's transparency while it exists.
 * When clicked, it reports its cell through the callback given to setUp, so setUp must run before
 * click can be used.
 */
using GaldeRex.Coroutines;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using GaldeRex;
public class AddSpace : MonoBehaviour
{
    [SerializeField]
    private SpriteRenderer sprite;

    public Vector2Int grid_position { get; private set; }

    private System.Action<Vector2Int> on_clicked;
    public void click()
    {
        on_clicked(grid_position);
    }

    public void Start()
    {
        CoroutineLibrary.start(fadeInOut(), this);
    }
    public void setUp(Vector2Int _pos, System.Action<Vector2Int> _on_clicked)
    {
        moveSpace(_pos);
        on_clicked = _on_clicked;
    }
    public void moveSpace(Vector2Int _pos)
    {
        grid_position = _pos;
        transform.position = BoardHelper.gridToWorldPos(_pos);
    }
    public void deleteSpace()
    {
        Destroy(gameObject);
    }
    /// <summary>
    /// This loop has no exit condition. It fades alpha to 0.45 and back to 0.25, taking 1.5 seconds
    /// each way with ease-in-out timing.
    /// </summary>
    private IEnumerator fadeInOut()
    {
        while (true)
        {
            yield return CoroutineLibrary.fadeToColour(sprite,new Color(1,1,1,0.45f), 1.5f,Extensions.easeInOutFunc);
            yield return CoroutineLibrary.fadeToColour(sprite,new Color(1,1,1,0.25f), 1.5f,Extensions.easeInOutFunc);
        }
    }
}
