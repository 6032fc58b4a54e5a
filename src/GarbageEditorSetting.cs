/*
 * Holds inspector-set garbage prefabs, weights, count, generation style and height.
 */
using UnityEngine;

public class GarbageEditorSetting : MonoBehaviour
{
    public GameObject[] garbages;
    public uint[] weights;
    public uint garbageCount;
    public GenStyle genStyle;
    public float yPos = 1;
}
