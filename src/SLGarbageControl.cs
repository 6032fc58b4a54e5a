/*
 * Pools garbage pieces by type index 2–11 in _OnUse. A fetch picks the requested index or a random
 * one. It returns an inactive pooled piece of that index if one exists, clones the first piece if
 * all are active, and loads the prefab through ResourceManager when the index has nothing yet.
 * Results go through the one stored callback, so a newer fetch replaces the callback an earlier
 * pending load will use.
 */
using AlbeRex;
using System;
using System.Collections.Generic;
using UnityEngine;

public class SLGarbageControl : MonoBehaviour
{
    private static String Path = "Prefabs/Garbages/";

    private Dictionary<int, List<SLGarbageBuriedItem>> _OnUse = new Dictionary<int, List<SLGarbageBuriedItem>>();
    Action<SLGarbageBuriedItem> _callBack;
    public void FetchGarbageBuriedItem(Action<SLGarbageBuriedItem> callBack,int idx = -1)
    {
        _callBack = callBack;
        int i = idx;
        // Indices outside 2–11, including the default -1, are replaced by a random one; the
        // integer Range excludes 12, so the result is 2 to 11.
        if (idx < 2 || idx > 11)
        {
            i = UnityEngine.Random.Range(2, 12);
        }
        CheckItemIsExist(i);
    }

    private void CheckItemIsExist(int idx)
    {
        if (_OnUse.ContainsKey(idx))
        {
            if (_OnUse[idx].Count > 0)
            {
                foreach (SLGarbageBuriedItem item in _OnUse[idx])
                {
                    
                    if (!item.gameObject.activeSelf)
                    {
                        item.gameObject.SetActive(true);
                        item.ResrtInfo();
                        _callBack?.Invoke(item);
                        return;
                    }
                }
                // Every piece of this index is in use, so the first one is cloned under this
                // controller and added to the pool.
                SLGarbageBuriedItem copy = Instantiate<SLGarbageBuriedItem>(_OnUse[idx][0], transform);
                copy.gameObject.SetActive(true);
                copy.transform.localScale = Vector3.one;
                copy.ResrtInfo();
                _OnUse[idx] = _OnUse[idx] ?? new List<SLGarbageBuriedItem>();
                _OnUse[idx].Add(copy);
                _callBack?.Invoke(copy);
                
            }
            else
            {
                CreatItem(idx);
            }
        }
        else
        {
            CreatItem(idx);
        }
    }

    private void CreatItem(int idx)
    {
        // For index 5 this loads "Prefabs/Garbages/Garbage5", with the index passed as the load
        // id.
        ResourceManager.Instance.Load(string.Format("{0}Garbage{1}", Path, idx), ResType.Garbage, idx, null, OnItemLoaded);
    }
    private void OnItemLoaded(int idx, UnityEngine.Object obj, object userData)
    {
        SLGarbageBuriedItem item = (obj as GameObject).GetComponent<SLGarbageBuriedItem>();
        // The pool key is the id minus 3000, so an id of 3007 is filed under 7.
        idx -= 3000;
        if (item != null)
        {
            if (!_OnUse.ContainsKey(idx))
            {
                _OnUse.Add(idx, new List<SLGarbageBuriedItem> { item });
            }
            else
            {
                _OnUse[idx] = _OnUse[idx] ?? new List<SLGarbageBuriedItem>();
                _OnUse[idx].Add(item);
            }
        }
        item.transform.localScale = Vector3.one;
        item.ResrtInfo();
        _callBack?.Invoke(item);
    }

    /// <summary>
    /// Deactivates and resets every pooled piece, active or not.
    /// </summary>
    public void HiddenAll()
    {
        foreach(KeyValuePair<int,List<SLGarbageBuriedItem>>  kv in _OnUse)
        {
            foreach(SLGarbageBuriedItem v in kv.Value)
            {
                v.gameObject.SetActive(false);
                v.ResrtInfo();
            }
        }
    }

    /// <summary>
    /// Collects only active pieces across all indices.
    /// </summary>
    public List<SLGarbageBuriedItem> FetchOnUseItems()
    {
        List<SLGarbageBuriedItem> items = new List<SLGarbageBuriedItem>();
        foreach (KeyValuePair<int, List<SLGarbageBuriedItem>> kv in _OnUse)
        {
            foreach (SLGarbageBuriedItem v in kv.Value)
            {
                if (v.gameObject.activeSelf)
                {
                    items.Add(v);
                }
            }
        }
        return items;
    }
}
