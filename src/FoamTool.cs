///<summary>
///泡沫工具: 像ScribbleCleanTool一样在脸上涂泡沫, 涂满completeRate时完成.
///</summary>
public class FoamTool : ScribbleCleanTool
{
    /// <summary>
    /// 清掉泡沫, 可以再涂一次并再次完成.
    /// </summary>
    public override void ResetStatus()
    {
        base.ResetStatus();
        m_isComplete = false;
        painter.ResetCanvas();
    }
}
