namespace BelnoTor.GlobalConstant
{
    /// <summary>The result-marker group (BelnoTor.ToolBase.ePartInstMarkerGroup) by the name the 2-D code tool gives it.</summary>
    public enum DisGroup
    {
        检测工具 = (int)BelnoTor.ToolBase.ePartInstMarkerGroup.Default,
    }
}
