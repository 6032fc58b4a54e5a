/*
 * Resolves layer names to indices once, when the class is first used. The values feed masks such
 * as 1 << garbageAssignerLayer, and an unknown name yields -1.
 */
using UnityEngine;

public class LayerConfig 
{
    public static int cleanerLayer = LayerMask.NameToLayer("Cleaner");
    public static int garbageLayer = LayerMask.NameToLayer("Garbage");
    public static int garbageActiveTriggerLayer = LayerMask.NameToLayer("GarbageActiveTrigger");
    public static int garbageAssignerLayer = LayerMask.NameToLayer("GarbageAssigner");
    public static int cleanerDismiss = LayerMask.NameToLayer("CleanerDismissTrigger");
    public static int buildingTrigger = LayerMask.NameToLayer("BuildingTrigger");
}
