namespace BelnoTor.ToolHost
{
    /// <summary>The window of --show: the display control with the image and every tool's markers.</summary>
    public static class ResultWindow
    {
        public static void Show(Job job)
        {
        }
    }
}
