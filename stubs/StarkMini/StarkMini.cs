// Stand-in for ByteDance StarkMini (Addressables loader for Douyin mini-games) and the Addressables handles:
// serves the engine's local assets only, never the network; every request completes on a later frame.
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace UnityEngine.ResourceManagement.AsyncOperations
{
    internal sealed class Op
    {
        internal readonly TaskCompletionSource<object> tcs = new TaskCompletionSource<object>();
        internal Op(string key, System.Func<object> load)
        {
            Later.Run(() => { Later.Driver.cache.Add(key); tcs.SetResult(load()); });
        }
    }

    public struct AsyncOperationHandle : IEnumerator
    {
        internal Op op;
        public bool IsDone => op.tcs.Task.IsCompleted;
        /// <summary>
        /// Progress here is only 0 until the load finishes and 1 after, unlike Addressables, whose
        /// handles report fractional progress while loading.
        /// </summary>
        public float PercentComplete => IsDone ? 1 : 0;
        public object Result => IsDone ? op.tcs.Task.Result : null;
        public Task<object> Task => op.tcs.Task;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }

    public struct AsyncOperationHandle<TObject> : IEnumerator
    {
        internal Op op;
        public bool IsDone => op.tcs.Task.IsCompleted;
        /// <summary>
        /// This has the same all-or-nothing progress as the untyped handle.
        /// </summary>
        public float PercentComplete => IsDone ? 1 : 0;
        public TObject Result => IsDone ? (TObject)op.tcs.Task.Result : default;
        object IEnumerator.Current => null;
        bool IEnumerator.MoveNext() => !IsDone;
        void IEnumerator.Reset() { }
    }
}

namespace StarkMini
{
    public static class ResLoader
    {
        public static AsyncOperationHandle<T> LoadAssetAsync<T>(string key) where T : Object
            => new AsyncOperationHandle<T> { op = new Op(key, () => Resources.Load<T>(key)) };

        public static T LoadResource<T>(string path) where T : Object => Resources.Load<T>(path);

        public static AsyncOperationHandle PreDownloadAsync(string key, bool autoRelease = true)
        {
            Debug.Log("StarkMini stand-in: " + key + " is local, nothing to download");
            return new AsyncOperationHandle { op = new Op(key, () => null) };
        }
    }

    public static class ResCache
    {
        public static bool Has<T>(string key) where T : Object => Later.Driver.cache.Contains(key);
    }

    public class LoadTaskList
    {
        readonly List<AsyncOperationHandle> handles = new List<AsyncOperationHandle>();
        public static LoadTaskList Create() => new LoadTaskList();
        public void Add(AsyncOperationHandle handle) => handles.Add(handle);
        public float PercentComplete => handles.Count == 0 ? 1 : handles.Average(h => h.PercentComplete);
        public Task LoadAll() => Task.WhenAll(handles.Select(h => h.Task));
    }
}

public static class AddressableConfig
{
    public static string CdnRootUrl { get; set; }
}
