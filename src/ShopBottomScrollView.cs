/*
 * Bottom strip of the diamond shop. RefreshUI, first run from Start, clones the template item
 * under this transform once per diamond shop bean and keeps the clones; later calls rebind the
 * same clones to the current beans by index.
 */
using System.Collections.Generic;
using Data.Beans;
using UnityEngine;

public class ShopBottomScrollView:MonoBehaviour
{
    public ShopItemView mDetaultItem;
    public ShopWindow mParent;

    private void Start()
    {
        RefreshUI();
    }

    public void RefreshUI()
    {
        List<t_shopBean> datas = Singleton<BeanManager>.Instance.GetDiamondShopBeans();
        // Reuse assumes the bean list is no longer than the clone list; any clones past its end
        // keep their old data.
        if (_items.Count>0)
        {
            for (int i = 0; i < datas.Count; i++)
            {
                _items[i].SetUIWithDataSource(datas[i]);
            }
        }
        else
        {
            for (int i = 0; i < datas.Count; i++)
            {
                var item = datas[i];
                ShopItemView itemCon = Object.Instantiate<ShopItemView>(mDetaultItem, transform);
                itemCon.gameObject.SetActive(true);
                itemCon.SetUIWithDataSource(item);
                itemCon.mParent = mParent;
                _items.Add(itemCon);
            }
        }
    }

    private List<ShopItemView> _items = new List<ShopItemView>();

}
