/*
 * Sets up one level button in a selection grid. Clicking it raises the menu's shared event, and
 * its number is built from one image per digit sprite. Unlocked levels show their score pins,
 * while locked ones shift the number instead. onPress loads the stored level through the scene
 * transition.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GaldeRex;
using GaldeRex.Coroutines;

[RequireComponent(typeof(Button))]
public class LevelSelectionButton : MonoBehaviour
{
    //Setting
    //References
    [Header("References")]
    [SerializeField] private RectTransform number_parent;
    [SerializeField] private ScorePinHandler score_handler;
    [SerializeField] private GameObject has_save;

    //Prefabs
    [Header("Prefabs")]
    [SerializeField] private Image number_prefab;

    //Settings
    [Header("Settings")]
    [SerializeField] private Vector2 offset_no_score;
    //Private References
    private Button button;
    private int lvl_number;

    public void setUp(Regions _region, int _nb, UnityEvent _on_button_click)
    {
        button = GetComponent<Button>();
        button.onClick.AddListener(() =>
        {
            _on_button_click.Invoke();
        });

        //Set Numbers
        List<Sprite> numbers = SpriteHandler.instance.getNumberSprites(_region, _nb);
        numbers.ForEach((Sprite _sprite) => 
        {
            Image im = Instantiate(number_prefab, number_parent);
            im.sprite = _sprite;
            im.SetNativeSize();

            // A number of three digits, such as 100, gives three sprites, so each image is scaled
            // to 80% size.
            if(numbers.Count > 2) //3 digits
            {
                (im.transform as RectTransform).sizeDelta *= 0.8f;
            }
        });

        //Set Locked
        setInteractable(GameHandler.instance.isLevelUnlocked(_nb));
        // _nb counts from 1 while the stored index counts from 0: button 5 loads level index 4.
        lvl_number = _nb - 1;

        //Set Score
        if (button.interactable)
        {
            score_handler.createPinsAnimation(GameHandler.instance.getLevelScore(_nb), GameHandler.instance.save_handler.getSavedScore(_nb - 1));
        }
        else
        {
            number_parent.anchoredPosition = number_parent.anchoredPosition + offset_no_score;
        }
    }
    public void setInteractable(bool _interactable)
    {
        button.interactable = _interactable;
    }
    public void onPress()
    {
        GameHandler.instance.setLevelToLoad(lvl_number);

        // Needs an object tagged Transition in the scene; the scene load runs as the transition's
        // callback.
        Transition trans = GameObject.FindGameObjectWithTag("Transition").GetComponent<Transition>();
        trans.startLevelTransition(() => { GameHandler.instance.loadScene("GameScene"); });
    }
}
