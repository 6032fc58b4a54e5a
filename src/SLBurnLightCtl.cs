/*
 * Builds and reveals groups of small effect items. Awake puts two copies of the template under
 * each child of lights. HiddenAllLittleLights turns every child off, and ShowLittleLights turns
 * them on one per 0.1 s, then posts burning-ended.
 */
using System.Collections;
using System.Collections.Generic;
using AlbeRex;
using UnityEngine;

public class SLBurnLightCtl : MonoBehaviour
{
    public Transform lights;
    public SLLaughItem mDefaultItem;

    List<Transform> littleLights=new List<Transform>();

    private void Awake()
    {
        foreach (var li in lights) {
            var par = li as Transform;
            for (var i = 0; i < 2; i++) {
                var item = Instantiate(mDefaultItem, par);
                item.transform.localPosition = Vector3.zero;
                item.gameObject.SetActive(true);
                // The copies get delays of 0 and 0.9. In SLLaughItem, only a zero delay starts on
                // enable, so the second copy waits for its sibling's notification.
                item.mDelay = i * 0.9f;
            }
            littleLights.Add(par);
        }
    }


    public void ShowLittleLights() {
        StartCoroutine("ShowLights");
    }

    /// <summary>
    /// 隐藏所有的灯光
    /// </summary>
    public void HiddenAllLittleLights() {
        foreach (var li in littleLights) {
            li.gameObject.SetActive(false);
        }
    }

    IEnumerator ShowLights() {
        for (int i = 0; i < littleLights.Count; i++)
        {
            littleLights[i].gameObject.SetActive(true);
            yield return new WaitForSeconds(0.1f);
        }
        EventManager.instance.PostNotification(NotificationKey.OnGarbageBurningEndedKey, null);
    }
}
