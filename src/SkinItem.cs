/*
 * One cell in a skin grid, for either a man skin or a car skin. InitUI sets the locked or unlocked
 * look, and IsSelectedItem toggles the highlight. A click posts OnSkinWindowSelectKey with this
 * cell's id and type, and SkinListControl uses that to update selection. An OnGetSKinKey
 * notification whose id and type match marks the cell unlocked and selected. The cell subscribes
 * in Start and drops all its observers in OnDestroy.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum SkinItemType
{
    Man,Car
}
/// <summary>
/// 皮肤列表中的单个选项
/// </summary>
public class SkinItem : MonoBehaviour
{
    public Image mBg;
    public Image mItemInfo;
    public Image mItemMask;
    public Image mItemUnlock;
    public Image mItemSelect;

    public Sprite mNormalUnlock;
    public Sprite  mSelectedUnlock;

    public Sprite mUnlockBg;
    public Sprite mNormalBg;

    /// <summary>
    /// Cached by InitUI only; the rest of this class reads nothing from it.
    /// </summary>
    [NonSerialized]
    public bool _isUnlock;
    public SkinItemType mItemType;

    /// <summary>
    /// Filled by SkinListControl with the bean's t_id, which is 1-based there.
    /// </summary>
    [NonSerialized] public int id;
    // Start is called before the first frame update
    void Start()
    {
        
        
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.AddObserver(NotificationKey.OnGetSKinKey, this, OnUnlockEvent);
    }

    private void OnDestroy()
    {
        AlbeRex.Singleton<AlbeRex.EventManager>.instance.RemoveAllObserver(this);
        

    }
    /// <summary>
    /// 是否选中
    /// </summary>
    /// <param name="isSelect"></param>
    public void IsSelectedItem( bool isSelect = true)
    {
        // The lock icon's sprite follows selection, so a locked cell still shows it is selected.
        mItemUnlock.sprite =   isSelect?  mSelectedUnlock : mNormalUnlock;
        mItemSelect.gameObject.SetActive(isSelect);
    }
    
    /// <summary>
    /// 初始化一个ITEM 传入是否解锁
    /// </summary>
    /// <param name="isUnlock"></param>
    public void InitUI(bool isUnlock)
    {
        _isUnlock = isUnlock;

        mBg.sprite = _isUnlock ? mUnlockBg : mNormalBg;
        // The lock icon and mask are visible only while the cell is locked.
        mItemUnlock.gameObject.SetActive(!_isUnlock);

        mItemMask.gameObject.SetActive(!_isUnlock);

        // Every init clears the highlight; the list control selects one cell afterwards.
        IsSelectedItem(false);
    }
    
    /// <summary>
    /// 点击选中该item
    /// </summary>
    public void OnItemClick()
    {
        IsSelectedItem();
        Dictionary<string, object> dict = new Dictionary<string, object>();
        dict.Add("id",id); 
        dict.Add("type",mItemType);

        AlbeRex.Singleton<AlbeRex.EventManager>.instance.PostNotification(NotificationKey.OnSkinWindowSelectKey,dict);
    }
    
    /// <summary>
    /// 外部看广告接收到解锁了某个车的消息
    /// </summary>
    /// <param name="obj"></param>
    private void OnUnlockEvent(object obj)
    {
        var dic = obj as Dictionary<string, object>;
        var itemid = (int)dic["id"];
        var itemType =(SkinItemType)dic["type"];
        
        // Both fields must match, because man and car lists can reuse the same ids.
        if (itemid == id && itemType == mItemType)
        {
            InitUI(true);//标记为已解锁
            
            IsSelectedItem();
        }
     
    }
    
}
