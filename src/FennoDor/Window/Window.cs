using System.Reflection;
using DG.Tweening;
using UnityEngine;

namespace FennoDor.Window
{
    /// <summary>
    /// Base of the windows WindowManager builds from a prefab. Every public ui_X field is bound to
    /// the descendant named X before the subclass constructor body runs.
    /// </summary>
    public class Window
    {
        public string name;
        public GameObject rootObj;
        public Transform ui_AniBg;

        public Window(GameObject obj, string windowName)
        {
            rootObj = obj;
            name = windowName;
            BindUI(this, obj.transform);
            AddUIEventListener();
            Init(windowName);
        }

        /// <summary>
        /// Sets each public ui_X field of target to the descendant of root named X (or
        /// root.Find(X)): the GameObject, the Transform, or its component of the field's type.
        /// </summary>
        internal static void BindUI(object target, Transform root)
        {
            foreach (var field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!field.Name.StartsWith("ui_"))
                {
                    continue;
                }
                var childName = field.Name.Substring(3);
                var child = FindDeep(root, childName) ?? root.Find(childName);
                if (child == null)
                {
                    continue;
                }
                if (field.FieldType == typeof(GameObject))
                {
                    field.SetValue(target, child.gameObject);
                }
                else if (field.FieldType.IsInstanceOfType(child))
                {
                    field.SetValue(target, child);
                }
                else
                {
                    field.SetValue(target, child.GetComponent(field.FieldType));
                }
            }
        }

        /// <summary>
        /// Children are checked before grandchildren.
        /// </summary>
        private static Transform FindDeep(Transform parent, string childName)
        {
            for (int i = 0; i < parent.childCount; i++)
            {
                if (parent.GetChild(i).name == childName)
                {
                    return parent.GetChild(i);
                }
            }
            for (int i = 0; i < parent.childCount; i++)
            {
                var found = FindDeep(parent.GetChild(i), childName);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        public virtual void Init(string windowName)
        {
        }

        public virtual void AddUIEventListener()
        {
        }

        public virtual void RemoveUIEventListener()
        {
        }

        public virtual void Show(string layerName, params object[] datas)
        {
            rootObj.SetActive(true);
            if (ui_AniBg != null)
            {
                DoShowAniamtion();
            }
        }

        /// <summary>
        /// Closing a window resumes the game (windows such as Shop and Slots pause it), except for
        /// SkinCollectWindow, which opens over SlotsWindow while the game stays paused.
        /// </summary>
        public virtual void Hide()
        {
            rootObj.SetActive(false);
            if (name != WindowNames.SkinCollectWindow)
            {
                Time.timeScale = 1;
            }
        }

        public virtual void Destroy()
        {
            RemoveUIEventListener();
            Time.timeScale = 1;
            GameObject.Destroy(rootObj);
        }

        public virtual void HandleMessage(int msgId, params object[] paras)
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// The panel grows from 0.8 to its size in 0.2 s, also while the game is paused.
        /// </summary>
        public virtual void DoShowAniamtion()
        {
            ui_AniBg.DOScale(Vector3.one * 0.8f, 0.2f).From().SetUpdate(true);
        }
    }
}
