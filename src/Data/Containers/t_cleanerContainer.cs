/*
 * Turns rows of binary t_cleanerBean data into two views that share the same bean objects: a list
 * preserving stream order and a dictionary indexed by t_id. Loading resets both views before
 * reading.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Data.Beans;
namespace Data.Containers
{
    public class t_cleanerContainer {
        
        private List<t_cleanerBean> list = new List<t_cleanerBean>();
        private Dictionary<int, t_cleanerBean> map = new Dictionary<int, t_cleanerBean>();
        bool isLoad;
        public List<t_cleanerBean> getList(){
            return list;
        }
        /// <summary>
        /// Gives out the live dictionary, not a copy.
        /// </summary>
        public Dictionary<int, t_cleanerBean> getMap(){
            return map;
        }
        public t_cleanerBean GetBean(int id){
            if (map.ContainsKey(id)) return map[id];
            return null;
        }

        public void loadDataFromBin(DataInputStream dis, int rowCount){
            isLoad = true;
            list.Clear();
            map.Clear();
            // The try covers the whole loop, so one bad row or repeated key stops all further
            // reading while keeping earlier rows.
            try{
                while(rowCount-- > 0){
                    t_cleanerBean bean = new t_cleanerBean();
                    bean.LoadData(dis);
                    list.Add(bean);
                    if(map.ContainsKey(bean.t_id)){
                        Debug.LogError("t_cleanerContainer same key:" + bean.t_id);
                    }
                    map.Add(bean.t_id, bean);
                }
            }catch(Exception e){
                Debug.LogError("import data error: " + e + "t_cleanerBean.bytes");
            }
        }

    }
}
