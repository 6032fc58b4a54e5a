using System;
using System.Collections.Generic;
using UnityEngine;

namespace FennoDor.Window
{
    /// <summary>
    /// Builds, shows, hides and updates the windows. Canvas has one child per WindowLayer name; a
    /// window's prefab is instantiated under the child of the layer it is first shown in. A closed
    /// window is only hidden and is shown again as the same instance, unless it was destroyed.
    /// </summary>
    public class WindowManager : SingletonMonoBehaviour<WindowManager>
    {
        public Transform Canvas;

        private bool registered;
        private Dictionary<string, Type> windowTypes = new Dictionary<string, Type>();
        private Dictionary<string, string> resNames = new Dictionary<string, string>();
        private Dictionary<string, Window> windows = new Dictionary<string, Window>();

        public void RegisterWindowType(string windowName, Type windowType, string resName)
        {
            windowTypes[windowName] = windowType;
            resNames[windowName] = resName;
        }

        /// <summary>
        /// Synchronous: the window exists and is shown, and onShowed has run, when this returns.
        /// </summary>
        public Window ShowWindow(string windowName, bool showInCenter, string layer, Action onShowed = null, params object[] datas)
        {
            if (!registered)
            {
                registered = true;
                WindowRegister.Regist();
            }
            if (!windows.TryGetValue(windowName, out var window))
            {
                var obj = Instantiate(Resources.Load<GameObject>(resNames[windowName]), Canvas.Find(layer));
                obj.name = windowName;
                window = (Window)Activator.CreateInstance(windowTypes[windowName], obj, windowName);
                windows[windowName] = window;
            }
            window.Show(layer, datas);
            onShowed?.Invoke();
            return window;
        }

        public Window ShowWindowAsync(string windowName, bool showInCenter, string layer, Action onShowed = null, params object[] datas)
        {
            return ShowWindow(windowName, showInCenter, layer, onShowed, datas);
        }

        public void CloseWindow(string windowName, bool destroy = false)
        {
            if (!windows.TryGetValue(windowName, out var window))
            {
                return;
            }
            if (destroy)
            {
                windows.Remove(windowName);
                window.Destroy();
            }
            else if (window.rootObj.activeSelf)
            {
                window.Hide();
            }
        }

        public Window GetWindow(string windowName)
        {
            windows.TryGetValue(windowName, out var window);
            return window;
        }

        /// <summary>
        /// False for a window never shown, destroyed, closed, or hidden by itself.
        /// </summary>
        public bool IsWindowOpen(string windowName)
        {
            return windows.TryGetValue(windowName, out var window) && window.rootObj.activeSelf;
        }

        /// <summary>
        /// Ignored when the window is not open.
        /// </summary>
        public void SendWindowMessage(string windowName, int msgId, params object[] paras)
        {
            if (IsWindowOpen(windowName))
            {
                windows[windowName].HandleMessage(msgId, paras);
            }
        }

        /// <summary>
        /// Updates the open windows, also while the game is paused. A window closed by another one
        /// during this loop is not updated.
        /// </summary>
        private void Update()
        {
            foreach (var window in new List<Window>(windows.Values))
            {
                if (windows.ContainsValue(window) && window.rootObj.activeSelf)
                {
                    window.Update();
                }
            }
        }
    }
}
