namespace FennoDor.Window
{
    /// <summary>
    /// Layer names: each is the name of a child of WindowManager.Canvas that holds the windows shown
    /// in it.
    /// </summary>
    public static class WindowLayer
    {
        public const string Basic = "Basic";
        public const string Hud = "Hud";
        public const string Hud3D = "Hud3D";
        public const string Msg = "Msg";
        public const string SceneChange = "SceneChange";
    }
}
