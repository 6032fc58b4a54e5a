using UnityEngine;



public static class SLPhoneManager
{
    /// <summary>
    /// 安卓 刘海屏幕判断
    /// </summary>
    public static bool isHaveSafeArea()
    {
        // Always false, so both safe-area methods return 0.
        return false;
    }


    /// <summary>
    /// 顶部安全区域
    /// </summary>
    public static float TopScreenSafeArea()
    {
        // 安卓 动态岛屏幕判断 安卓没有动态岛 返回0
        if (isHaveSafeArea())
        {
            return 49;
        }
        else
        {
            return 0;
        }
    }

    /// <summary>
    /// 底部安全区域
    /// </summary>
    public static float BottomScreenSafeArea()
    {
        if (isHaveSafeArea())
        {
            return 64;
        }       
        else
        {
            return 0;
        }
        
    }
}
