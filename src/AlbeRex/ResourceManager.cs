using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using StarkMini;

namespace AlbeRex
{
    public class ResourceManager : SingleBehaviour<ResourceManager>
    {

		class ResLoadAsyn
		{
			public int id;
			public object userdata;
			public System.Action<int, Object,object> callBack;

			public void Invoke(Object asset)
			{
				callBack(id, asset, userdata);
			}
		}

		/// <summary>
		/// 5.18 我们还在用动态加载
		/// </summary>
		public const bool bundleMode = false;

		/// <summary>
		/// Cached by resKey, not by path, so two paths that share a key also share one asset.
		/// </summary>
		Dictionary<int, Object> ResResObjs = new Dictionary<int, Object>();

		/// <summary>
		/// 加载队列，key的生成规则为ResType*1000+childEnumType
		/// </summary>
		Dictionary<int, List<ResLoadAsyn>> ResLoadGroupCall = new Dictionary<int, List<ResLoadAsyn>>();

		/// <summary>
		/// 加载资源
		/// </summary>
		/// <param name="path"></param>
		/// <param name="rtype"></param>
		/// <param name="childEnumType"></param>
		/// <param name="userdata"></param>
		/// <param name="callBack"></param>
		public void Load(string path, ResType rtype,int childEnumType = 0,object userdata = null,
            System.Action<int, Object,object> callBack = null)
		{

			StartCoroutine(LoadPrefabAsyncFromRes(path, rtype, childEnumType,userdata, callBack));
		}

		/// <summary>
		/// 加载预设资源异步
		/// </summary>
		/// <param name="path"></param>
		/// <returns></returns>
		public IEnumerator LoadPrefabAsyncFromRes(string path, ResType rtype,int childEnumType = 0,object userdata = null, System.Action<int,Object,object> callBack=null)
        {
            Debug.Log("ssss>>" + path);
            // Example: rtype 2 with childEnumType 5 gives 2005; a childEnumType of 1000 or more
            // collides with the next rtype.
            int resKey = (int)rtype * 1000 + childEnumType;
			ResLoadAsyn info = new ResLoadAsyn();
			info.id = resKey;
			info.userdata = userdata;
			info.callBack = callBack;
				//不存在缓存就加入字典
			if (ResLoadGroupCall.ContainsKey(resKey))
			{
					// A load for this key is already in flight, so only the callback is queued and
					// that load will invoke it.
					ResLoadGroupCall[resKey].Add(info);
					yield break;
				}
				else
				{
					// The group is removed when its callbacks have run, or when the load fails, so
					// later loads of this key start a load of their own.
					ResLoadGroupCall.Add(resKey, new List<ResLoadAsyn> { info });
				}


			Object asset;

			if (ResResObjs.ContainsKey(resKey))
			{
			
				asset = ResResObjs[resKey];
			}
			else
			{
				var load = StarkMini.ResLoader.LoadAssetAsync<Object>(path);
				yield return load;
				asset = load.Result;
				// A null result is cached too, so later loads of this key fail at the check below
				// without retrying.
				ResResObjs.Add(resKey, asset);
			}

			if (asset == null)
			{
				ResLoadGroupCall.Remove(resKey);
				throw new System.Exception("加载资源失败，请检查路径" + path);
			}

			// Waits one frame before the callbacks run; requests that arrive meanwhile join the
			// same group.
			yield return null; //还是保留优化的机会

			if (ResLoadGroupCall.ContainsKey(resKey))
			{
				foreach (var item in ResLoadGroupCall[resKey])
				{
					// A request without a callBack (a preload) only fills the cache.
					if (item.callBack == null) continue;
					// Textures are passed as the shared cached asset, and anything else is
					// instantiated once per waiting callback.
					if (asset is Texture)
					{
						// Invoke calls callBack directly; requests without one were skipped above.
						item.Invoke(asset);
					}
					else
						item.Invoke(Instantiate(asset));
				}
				ResLoadGroupCall.Remove(resKey);
			}
			else
			{
				Debug.LogError("加载资源找不到回调方法！！！");
			}
		}
	}
}
