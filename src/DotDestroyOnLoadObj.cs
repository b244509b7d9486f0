/*
 * Keeps the GameObject this component sits on alive across scene loads.
 */
using UnityEngine;

public class DotDestroyOnLoadObj : MonoBehaviour
{
    private void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }
}
