/*
 * Loads t_languageBean rows from a DataInputStream and keeps them as both a read-order list and a
 * dictionary keyed by t_id. Each load replaces the earlier contents, and lookups by an unknown id
 * return null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data.Beans;
namespace Data.Containers
{
    public class t_languageContainer {
        
        private List<t_languageBean> list = new List<t_languageBean>();
        private Dictionary<int, t_languageBean> map = new Dictionary<int, t_languageBean>();
        bool isLoad;
        /// <summary>
        /// Returns the container's own list; it is cleared and refilled in place by the next load,
        /// so held references see the new rows.
        /// </summary>
        public List<t_languageBean> getList(){
            return list;
        }
        public Dictionary<int, t_languageBean> getMap(){
            return map;
        }
        public t_languageBean GetBean(int id){
            if (map.ContainsKey(id)) return map[id];
            return null;
        }

        public void loadDataFromBin(DataInputStream dis, int rowCount){
            isLoad = true;
            list.Clear();
            map.Clear();
            try{
                while(rowCount-- > 0){
                    t_languageBean bean = new t_languageBean();
                    bean.LoadData(dis);
                    list.Add(bean);
                    if(map.ContainsKey(bean.t_id)){
                        Debug.LogError("t_languageContainer same key:" + bean.t_id);
                    }
                    map.Add(bean.t_id, bean);
                }
            }catch(Exception e){
                Debug.LogError("import data error: " + e + "t_languageBean.bytes");
            }
        }

    }
}
