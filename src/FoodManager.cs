/*
 * Keeps a single FoodManager alive across scene loads and exposes it through Instance, so other
 * scripts can read or set hasEaten.
 */
using UnityEngine;

public class FoodManager : MonoBehaviour
{
    public static FoodManager Instance {  get; private set; }

    public bool hasEaten;

    private void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }

        DontDestroyOnLoad(gameObject);
    }
}
