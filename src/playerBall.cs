/*
 * Defines a component whose per-frame Update is empty, so it does nothing.
 */
using UnityEngine;

public class playerBall : MonoBehaviour 
{
    void Update()
    {
    }
}
