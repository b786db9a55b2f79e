namespace BelnoTor.GlobalConstant
{
    /// <summary>Marker groups on a display, one per tool group.</summary>
    public enum DisGroup
    {
        检测工具 = 2,
    }
}
