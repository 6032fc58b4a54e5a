/*
 * Fills the skin grid when enabled, from cleaner beans for a Man list or the car container for a
 * Car list, cloning defaultItem as needed and reusing clones by index. It then sizes the content
 * rect for four cells per row and selects a cell. Selection goes through SkinItem.OnItemClick,
 * whose notification returns here in OnSkinItemClick to update every cell's highlight and
 * _currentIdx. Index math assumes each bean's t_id equals its list position plus one.
 */
using System;
using System.Collections.Generic;
using Data.Beans;
using Data.Containers;
using UnityEngine;
using UnityEngine.UI;

public class SkinListControl : MonoBehaviour
{
    public SkinItem defaultItem;

    List<SkinItem> dataSource = new List<SkinItem>();

    /// <summary>
    /// -1 means nothing has been picked yet, so the first enable selects the saved skin from
    /// commonData.
    /// </summary>
    private int _currentIdx = -1;

    private void Start()
    {
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver( NotificationKey.OnSkinWindowSelectKey,this,  OnSkinItemClick);
    }

    private void OnDestroy()
    {
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.RemoveAllObserver(this);
    }

    /// <summary>
    /// Runs on every enable, so unlock state and sprites are rebuilt each time the list is shown.
    /// </summary>
    private void OnEnable()
    {
        if (defaultItem.mItemType == SkinItemType.Man)
        {
           List<t_cleanerBean> dataList = Singleton<BeanManager>.Instance.GetNormalCleanerBeans();

            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                SkinItem item;
                if (i >=dataSource.Count)
                {
                    // Clones go under the template's parent; the template itself is never added to
                    // dataSource.
                    item = Instantiate(defaultItem, defaultItem.transform.parent);
                    dataSource.Add(item);
                }
                else
                {
                    item = dataSource[i];
                }
        
                // The first entry always counts as unlocked; the others are unlocked when
                // CharacterUnlockInfo has their icon as a key, in both branches.
                item.InitUI(i==0||Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(data.icon));
                item.gameObject.SetActive(true);
                item.id = data.t_id;

                item.mItemInfo.sprite = Resources.Load<Sprite>("UI/Skin/" + data.icon);
                item.mItemInfo.SetNativeSize();
         
            }
        }
        else
        {
            List<t_carBean> dataList = GameDataManager.Instance.t_carContainer.getList();

            for (int i = 0; i < dataList.Count; i++)
            {
                var data = dataList[i];
                SkinItem item;
                if (i >=dataSource.Count)
                {
                    item = Instantiate(defaultItem, defaultItem.transform.parent);
                    dataSource.Add(item);
                }
                else
                {
                    item = dataSource[i];
                }
        
                item.InitUI(i==0||Singleton<GameData>.Instance.commonData.CharacterUnlockInfo.ContainsKey(data.icon));
                item.gameObject.SetActive(true);
                item.id = data.t_id;

                item.mItemInfo.sprite = Resources.Load<Sprite>("UI/Skin/" + data.icon);
                item.mItemInfo.SetNativeSize();
            
            }
        }

        var rect = transform as RectTransform;
        // Example: 9 man cells give ceil(9/4) = 3 rows, so 3*195 + 10 = 595. 4 car cells give 195
        // + 50 = 245.
        rect.sizeDelta = new Vector2(rect.sizeDelta.x, 195 * Mathf.CeilToInt(dataSource.Count / 4f) + (defaultItem.mItemType == SkinItemType.Car ? 50 : 10));
        
        if (_currentIdx == -1)
        {
            if (defaultItem.mItemType == SkinItemType.Man)
            {
                // The saved id is 1-based, so it must be between 1 and the cell count.
                dataSource[Singleton<GameData>.Instance.commonData.NormalCleanerId -1].OnItemClick();
            }
            else
            {
                dataSource[Singleton<GameData>.Instance.commonData.CarId -1].OnItemClick();
            }
          
        }
        else
        {
            // OnItemClick posts the select notification, which comes back through OnSkinItemClick
            // and sets _currentIdx again.
            dataSource[_currentIdx].OnItemClick();
        }
     
    }

    private void OnSkinItemClick(object obj)
    {
        var dic = obj as Dictionary<string, object>;
        var itemid = (int)dic["id"];
        var itemType = (SkinItemType) dic["type"];

        // Man and Car lists both observe this notification, so events for the other type are
        // ignored.
        if (itemType == defaultItem.mItemType)
        {
            foreach (var item in dataSource)
            {
                // Highlights only the cell whose id matches and clears all the others.
                item.IsSelectedItem(item.id == itemid);
            }

            _currentIdx = itemid - 1;
        }

      
    }
}
