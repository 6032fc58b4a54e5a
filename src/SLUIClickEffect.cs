/*
 * On each press of the primary mouse button, wherever it lands, spawns a ripple effect under the
 * "Effects" child, places it at the press point converted into this object's RectTransform space
 * through GameCenter's UI camera, then sets its order to 200 and plays it.
 */
using UnityEngine;
using UnityEngine.UI;
using AlbeRex;

/// <summary>
/// UI 按钮点击效果
/// </summary>
public class SLUIClickEffect : MonoBehaviour
{
    Transform _effects;


    void Awake()
    {
        // Find returns null if there is no "Effects" child, and the trailing .transform then
        // throws, so the prefab must contain it.
        _effects = transform.Find("Effects").transform;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            var eff = SLEffictManager.instance.GetEffectByName("effect_jianlaji_bowenanniu", _effects);


            Vector2 pos = Vector2.zero;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(transform as RectTransform
                                                                    , Input.mousePosition,
                                                                    SingletonMonoBehaviour<GameCenter>.Instance.UICamera,
                                                                    out pos);
            eff.transform.localPosition = pos;

            SLEffictManager.instance.SetEffectOrder(eff, 200);
            SLEffictManager.instance.PlayEff(eff);
        }
    }
}
