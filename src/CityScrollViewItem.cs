/*
 * Fills one city card from a city record. A city counts as unlocked when its id is at most the
 * highest unlocked id, and as current when its id equals the current city id. SetUI shows or hides
 * the card's areas from those two flags. The current city shows its cleaner count and garbage
 * progress; other unlocked cities show hourly diamond output and extra cleaners, each hidden when
 * zero. Calling InitUserInterface again rebinds the card.
 */
using Data.Beans;
using AlbeRex;
using UnityEngine;
using UnityEngine.UI;

public class CityScrollViewItem : MonoBehaviour
{
    [Header("街道地图")]
    public Image mMap;
    [Header("街道类型")]
    public Image mTypeImg;
    [Header("上方进度")]
    public Text mTopProgressText;
    [Header("街道名称")]
    public Text mCityName;
    [Header("街道进度条")]
    public Image mCurrentProgress;
    public Text mCurrentProgressText;
    [Header("解锁情况")]
    public Transform mUnlockArea;
    [Header("锁定情况")]
    public Transform mLockArea;
    [Header("完成情况")]
    public Transform mCompleteArea;
    [Header("进行中情况")]
    public Transform mCurrentArea;
    [Header("钻石资源")]
    public Image mCompleteDiamondImg;
    public Text mCompleteDiamondText;
    //清理员
    [Header("清理员资源")]
    public Image mCompleteCleanerImg;
    public Text mCompleteCleanerText;

    public Text mCompleteText;

    public Text mCurrentText;
    public Text mLockedText;
    public Text mLockedTitleText;

    public Text mLeftText;

    int cityId;

    public void InitUserInterface(t_cityBean data)
    {
        cityId = data.t_id;
        // With UnlockedMaxCityId 3, cities 1 to 3 are unlocked and city 4 is locked.
        bool isUnLock = data.t_id <= GameData.Instance.commonData.UnlockedMaxCityId;
        bool isCurrent = data.t_id == GameData.Instance.commonData.CurCityId;
        SetUI(isUnLock, isCurrent);
        mMap.sprite = Resources.Load<Sprite>($"UI/City/{data.cityIcon}");
        mCityName.text = ((LanguageType)data.showName).ToLanguageValue();
        mLeftText.text = $"{data.t_id}";
        if (isUnLock)
        {
            if (isCurrent)
            {
                mTypeImg.sprite = Resources.Load<Sprite>($"UI/City/Img-character");
                // The left number is the current city's normal cleaner count; the right is this
                // city's maximum cleaner count.
                mTopProgressText.text = $"{GameData.Instance.GetCurrentCityNormalCleanerCount()}/{GameData.Instance.GetMaxCleanerCount(data.t_id)}"; ;
                t_cityBean curCityBean = BeanManager.Instance.GetCityBean(GameData.Instance.commonData.CurCityId);
                // Multiplying by 1.0f makes this a float division: 30 collected out of 120 gives
                // 0.25, a quarter-filled bar and a fixed-point "25" percentage label.
                float progress = GameData.Instance.curCityData.GarbageCollected.Count * 1.0f / curCityBean.garbageCount;
                mCurrentProgress.fillAmount = progress;
                mCurrentProgressText.text = $"{progress * 100:F}%";
            }
            else
            {
                // Completed cities show only the bonuses they produce; a zero or negative value
                // hides both the icon and its text.
                var cityBuildBufferDiamondOutput = GameData.Instance.bufferData.GetCityBuildBufferDiamondOutput(data.t_id);
                if(cityBuildBufferDiamondOutput >0)
                {
                    mCompleteDiamondImg.gameObject.SetActive(true);
                    mCompleteDiamondText.gameObject.SetActive(true);
                    mCompleteDiamondText.text = $"{ cityBuildBufferDiamondOutput}/{LanguageType.H.ToLanguageValue()}";
                }
                else
                {
                    mCompleteDiamondImg.gameObject.SetActive(false);
                    mCompleteDiamondText.gameObject.SetActive(false);
                }
                var cityBuildBufferAddCleaner = GameData.Instance.bufferData.GetBuildBufferAddNormalCleanerWithCityId(data.t_id);
                if(cityBuildBufferAddCleaner > 0)
                {
                    mCompleteCleanerImg.gameObject.SetActive(true);
                    mCompleteCleanerText.gameObject.SetActive(true);
                    mCompleteCleanerText.text = $"+{ cityBuildBufferAddCleaner}";
                }
                else
                {
                    mCompleteCleanerImg.gameObject.SetActive(false);
                    mCompleteCleanerText.gameObject.SetActive(false);
                }

            }
            // 设置类型图片的大小为实际图片大小
            mTypeImg.SetNativeSize();
        }
        // These labels are set for every card, locked ones included, so whichever area is visible
        // has its text ready.
        mLockedTitleText.text = LanguageType.COMPLETE_PREVIOUS_STREET.ToLanguageValue();
        mLockedText.text = LanguageType.Locked.ToLanguageValue();
        mCurrentText.text = LanguageType.Cleaning.ToLanguageValue();
        mCompleteText.text = LanguageType.Completed.ToLanguageValue();
    }

    void SetUI(bool isUnlock, bool isCurrent)
    {
        mUnlockArea.gameObject.SetActive(isUnlock);
        mLockArea.gameObject.SetActive(!isUnlock);
        // Any card that is not current shows the completed area, and this is set separately from
        // the locked/unlocked pair.
        mCompleteArea.gameObject.SetActive(!isCurrent);
        mCurrentArea.gameObject.SetActive(isCurrent);
    }
}
