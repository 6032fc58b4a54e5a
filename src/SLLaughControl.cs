/*
 * Collects SLLaughItem components from direct children in Awake. ShowLaughs activates this object
 * and ResetUI deactivates it.
 */
using System.Collections.Generic;
using UnityEngine;

public class SLLaughControl : MonoBehaviour
{

    private List<SLLaughItem> laughs = new List<SLLaughItem>();

    private void Awake()
    {
        // Only direct children are searched; children without the component are skipped.
        foreach (Transform l in transform) {
            var laugh = l.GetComponent<SLLaughItem>();
            if (laugh != null) {
                laughs.Add(laugh);
            }
        }
    }

    private void OnDestroy()
    {
        foreach (var l in laughs) {
            
        }
    }

    public void ShowLaughs() {
        gameObject.SetActive(true);
        foreach (var l in laughs) {
       
        }
    }
    
    public void ResetUI() {
        gameObject.SetActive(false);
    }

}
