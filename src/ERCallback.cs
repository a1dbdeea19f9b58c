/*
 * Start and Update are empty; ExecuteInEditMode also runs them in the editor.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class ERCallback : MonoBehaviour
{
    void Start()
    {
         
    }

    void Update()
    {
         
    }
}
