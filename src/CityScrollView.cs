/*
 * Builds a vertical list of city cards. The first RefreshUI clones the template item once per city
 * record and sizes the content area to fit. Later calls reuse those clones and only rebind each
 * one to its city. The city list is fetched once and then kept.
 */
using Data.Beans;
using AlbeRex;
using System.Collections.Generic;
using UnityEngine;

public class CityScrollView : MonoBehaviour
{
    public RectTransform mContentView;
    public CityScrollViewItem mDefaultItem;

    List<t_cityBean> cityInfo;

    List<CityScrollViewItem> _dataSource = new List<CityScrollViewItem>();

    public void RefreshUI()
    {
        if (_dataSource.Count == 0)
        {
            SetDatasource();
            return;
        }
        ResetUI();
    }

    void SetDatasource()
    {
        if (cityInfo == null)
        {
            cityInfo = BeanManager.Instance.GetAllCityBean();
        }
        // Each city adds the item height plus 50 of spacing, and 45 more is added at the end;
        // 200-high items and 5 cities give 250*5+45 = 1295.
        mContentView.sizeDelta = new Vector2(mContentView.sizeDelta.x, ((mDefaultItem.transform as RectTransform).sizeDelta.y + 50f) * cityInfo.Count + 45f);
        foreach (var item in cityInfo)
        {
            var newItem = Instantiate(mDefaultItem, mDefaultItem.transform.parent);
            newItem.gameObject.SetActive(true);
            newItem.InitUserInterface(item);
            _dataSource.Add(newItem);
        }
    }

    void ResetUI()
    {
        foreach (var item in cityInfo)
        {
            // Clones were added in cityInfo order, so a city's index in cityInfo is also the index
            // of its card in _dataSource.
            var itemInfo = _dataSource[cityInfo.IndexOf(item)];
            itemInfo.gameObject.SetActive(true);
            itemInfo.InitUserInterface(item);
        }
    }
}
