/*
 * Switches scene lighting by deal type. Burn hides the default light and shows the burn lights.
 * Compress and other types show the default light. Burn and compress also enable their own night
 * light when the current city's bean has IsNight equal to 1. Every call then hides the little burn
 * lights.
 */
using UnityEngine;

public class SLLightsControl : MonoBehaviour
{
    public GameObject DefaultLight;
    public SLBurnLightCtl mBurnLights;
    public GameObject mBurnNightLight;
    public GameObject mCompressNightLight;
    public void FetchGarbageDealWithType(SLGarbageDealType type) {
        switch (type)
        {
            case SLGarbageDealType.Burn:
                DefaultLight.SetActive(false);
                mBurnLights.gameObject.SetActive(true);
                // The city id comes from shared game data. Each case touches only its own night
                // light, and the default case leaves both night lights as they were.
                mBurnNightLight.SetActive(Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId).IsNight==1);
                break;
            case SLGarbageDealType.compress:
                DefaultLight.SetActive(true);
                mBurnLights.gameObject.SetActive(false);
                mCompressNightLight.SetActive(Singleton<BeanManager>.Instance.GetCityBean(Singleton<GameData>.Instance.commonData.CurCityId).IsNight == 1);
                break;
            default:
                DefaultLight.SetActive(true);
                mBurnLights.gameObject.SetActive(false);
               break;
        }
        mBurnLights.HiddenAllLittleLights();
    }


    public void ShowLittleLights() {
        mBurnLights.ShowLittleLights();
    }

    /// <summary>
    /// Turns off every light object this controller holds.
    /// </summary>
    public void HiddenAllLights() {
        mBurnLights.gameObject.SetActive(false);
        DefaultLight.SetActive(false);
        mBurnNightLight.SetActive(false);
        mCompressNightLight.SetActive(false);
    }
}
