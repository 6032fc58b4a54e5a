/*
 * Spawns a win effect under this transform that matches the reward type, then calls the end
 * callback. The callback fires at once for ManSkin and for unlisted types. For Diamond, Gold,
 * SkinPart and the two car skin types it fires after a 4 second delay, and the car skin types
 * spawn nothing.
 */
using DG.Tweening;
using System;
using UnityEngine;
using FennoDor;
using AlbeRex;
using FennoDor.TimerTween;
using static SlotsPanl;

public class SlotsEffectsManager : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {

    }


    #region LocalMethod
    Action _callBack;
    public void ShowEffectWithDataSource(slotData dt, Action endCallBak = null)
    {
        _callBack = endCallBak;
        GameObject eff;

        // The bean's integer type is cast to RewardItemType, so the enum values must match the
        // table's type numbers.
        switch ((RewardItemType)dt._type.type)
        {
            case RewardItemType.Diamond:
                eff = AlbeRex.Singleton<SLEffictManager>.instance.GetEffectByName("effect_win_zuanshi", transform);
                eff.transform.localScale = Vector3.one;
                eff.transform.localPosition = new Vector3(0, -600, 0);
                AlbeRex.Singleton<SLEffictManager>.instance.PlayEff(eff);
                break;
            case RewardItemType.Gold:
                eff = AlbeRex.Singleton<SLEffictManager>.instance.GetEffectByName("effect_win_jinbi_Gbi", transform);
                eff.transform.localScale = Vector3.one;
                eff.transform.localPosition = new Vector3(0, -600, 0f);
                AlbeRex.Singleton<SLEffictManager>.instance.PlayEff(eff);
                break;
            case RewardItemType.ManSkin:
                eff = AlbeRex.Singleton<SLEffictManager>.instance.GetEffectByName("effect_laohuji_openbox_01", transform);
                eff.transform.localScale = Vector3.one;
                eff.transform.localPosition = new Vector3(0f, -50, 0f);
                AlbeRex.Singleton<SLEffictManager>.instance.PlayEff(eff);
                // ManSkin returns before the delay, so its callback fires while the box effect is
                // still playing.
                endCallBak?.Invoke();
                return;
            case RewardItemType.SkinPart:
                eff = AlbeRex.Singleton<SLEffictManager>.instance.GetEffectByName("effect_win_pintu", transform);
                eff.transform.localScale = Vector3.one;
                eff.transform.localPosition = new Vector3(0, -600, 0f);
                AlbeRex.Singleton<SLEffictManager>.instance.PlayEff(eff);
                break;
            // Car skins spawn no effect but still go on to the 4 second delay.
            case RewardItemType.CarSkin1:
            case RewardItemType.CarSkin2:
                break;
            default:
                endCallBak?.Invoke();
                return;
        }

        // The delay is set to real time. SlotsPanl.waitingSlots calls this method without a
        // callback, so there the timer only invokes a null-conditional call.
        TimerTween.Delay(4, () =>
        {
            endCallBak?.Invoke();
        }).SetUseRealTime(true).Start();
    }
    #endregion




}
