/*
 * A button-mashing minigame. Each press of key adds one point and calls Plus10Percent on the
 * progress bar, while a timer periodically takes a point back. Reaching maxPressAmount sets
 * FoodManager.hasEaten and destroys this object.
 */
using MoreMountains.Tools;
using UnityEngine;

public class MashingGame : MonoBehaviour
{
    [Header("Input")]
    [SerializeField] private KeyCode key;
    [SerializeField] private float pressAmount;
    [SerializeField] private float maxPressAmount = 10;
    private float maxTime = 5;

    [Header("UI")]
    [SerializeField] private MMProgressBar progressBar;

    [Header("FoodManager")]
    [SerializeField] private FoodManager foodManager;

    private float timer;

    void Start()
    {
        // The serialized reference is replaced by the persistent singleton.
        foodManager = FoodManager.Instance;
    }

    void Update()
    {
        if(Input.GetKeyDown(key))
        {
            pressAmount++;
            progressBar.Plus10Percent();
        }

        if(pressAmount > 0)
        {
            if(timer >= maxTime)
            {
                pressAmount--;
                progressBar.Minus10Percent();
                timer = 0;
            }
        }
        // The timer grows by 0.1 per frame, not per second. With maxTime 5, a point decays roughly
        // every 50 frames while any are held.
        if(timer < maxTime)
            timer += .1f;

        if(pressAmount >= maxPressAmount)
        {
            Win();
        }
    }

    void Win()
    {
        foodManager.hasEaten = true;
        Destroy(gameObject);
    }
}
