using UnityEngine;

namespace FennoDor.Window
{
    /// <summary>
    /// A panel inside a window, with its own ui_X fields bound under its root. The window that owns
    /// it calls its Update.
    /// </summary>
    public class Area
    {
        public GameObject rootObj;
        public Window parentWindow;

        public Area(GameObject obj, Window window)
        {
            rootObj = obj;
            parentWindow = window;
            Window.BindUI(this, obj.transform);
            Init();
            AddUIEventListener();
        }

        public virtual void Init()
        {
        }

        public virtual void AddUIEventListener()
        {
        }

        public virtual void RemoveUIEventListener()
        {
        }

        public virtual void Show()
        {
            rootObj.SetActive(true);
        }

        public virtual void Hide()
        {
            rootObj.SetActive(false);
        }

        public virtual void Update()
        {
        }

        public virtual void Destroy()
        {
            RemoveUIEventListener();
            GameObject.Destroy(rootObj);
        }
    }
}
