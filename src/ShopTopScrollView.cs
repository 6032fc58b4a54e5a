/*
 * Builds the row of buy-once shop items from BeanManager's list. The first call instantiates one
 * ShopItemView per bean, picking the text prefab for free entries and the normal prefab otherwise.
 * Later calls reuse the views in the same order and only push new data into them. ShopWindow.Show
 * assigns mparent and then calls RefreshUI.
 */
using System.Collections.Generic;
using Data.Beans;
using UnityEngine;
using UnityEngine.UI;
using FennoDor.Window;

/// <summary>
/// 顶部商店列表组
/// 用于管理单次购买类的商品如角色
/// //Tip:因重复类的如金币钻石之类的物品也可以采用其相同的prefab和MVC结构便加入Top列表，但是比较浪费内存，所有采用下面通过标记来二次分化显示
/// </summary>
public class ShopTopScrollView : MonoBehaviour
{
    //因新UI部分带Text部分带按钮，为了合理起见采用两种视图切切换
    public ShopItemView mNormalItem;
    public ShopItemView mWithTextItem;
    
    /// <summary>
    /// Set by ShopWindow.Show and handed to each created item for its currency fly.
    /// </summary>
    public ShopWindow mparent;
    
    //管理所有的商品列表视图
    private List<ShopItemView> _items = new List<ShopItemView>();

    private void Start()
    {
        RefreshUI();
    }

    /// <summary>
    /// Set all the goods data and show to UI
    /// </summary>
    public void RefreshUI()
    {
        List<t_shopBean> dataSource = Singleton<BeanManager>.Instance.GetBuyOnceShopItemBeans();

        // On the reuse path the bean list must have no more entries than were created the first
        // time, since views are matched to beans by index.
        if (_items.Count > 0)
        {
            for (int i = 0; i < dataSource.Count; i++)
            {
                _items[i].SetUIWithDataSource(dataSource[i]);
            }

            return;
        }
        
        for (int i = 0; i < dataSource.Count; i++)
        {
            t_shopBean data = dataSource[i];

            ShopItemView view;
            //根据模块类别实例化不同UI布局类型
            if (data.price_dollar == 0)
            {
                view = Object.Instantiate(mWithTextItem, transform);
            }
            else
            {
                view = Object.Instantiate(mNormalItem, transform);
            }
            
            // The prefab reference may be inactive, so each clone is activated explicitly.
            view.gameObject.SetActive(true);
            view.SetUIWithDataSource(data);
            // Assigned after SetUIWithDataSource; this order is fine because items only read
            // mParent when a purchase finishes.
            view.mParent = mparent;
            
            _items.Add(view);
        }
    }
}
