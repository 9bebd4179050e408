///<summary>
///擦泡沫工具: 在FoamTool的画布(泡沫)上擦除, 擦掉的比例达到completeRate时完成.
///</summary>
public class FoamCleanTool : ScribbleCleanTool
{
    /// <summary>
    /// 完成度: 泡沫擦掉的比例.
    /// </summary>
    protected override float progress{
        get{return 1 - painter.coverage;}
    }

    /// <summary>
    /// 只在自己涂抹时用擦除模式, 泡沫工具照常涂抹.
    /// </summary>
    protected override void OnDragTool(UGUIDrag drag)
    {
        painter.isErase = true;
        base.OnDragTool(drag);
        painter.isErase = false;
    }
}
