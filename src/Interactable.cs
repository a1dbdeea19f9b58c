/*
 * Holds the UnityEvent e for other code to invoke; Start does nothing.
 */
using UnityEngine;
using UnityEngine.Events;

public class Interactable : MonoBehaviour
{
    public UnityEvent e;

    void Start()
    {
        
    }
}
