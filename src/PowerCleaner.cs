/*
 * Declares a MonoBehaviour whose Start and Update contain no code.
 */
using UnityEngine;

public class PowerCleaner : MonoBehaviour
{
    void Start()
    {
    }
    void Update()
    {

    }
}
