/*
 * Measures painting without reading pixels: strokes and stamps mark cells of a 32 by 32 grid laid
 * over the canvas's pixel size, and coverage is the marked fraction. Init must run first, since it
 * fixes the size, creates the render texture for canvasMat and registers the painter in a shared
 * list. Drawing joins each point to the stroke's previous one until EndDraw. ClickDraw copies
 * another painter's marked cells, scaled, around a point.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

///<summary>
///画布: 把笔刷画进renderTexture, 由canvasMat显示(画布的大小即本物体RectTransform的大小).
///不读取像素: 用一个覆盖网格记录笔刷经过的区域, coverage为已画部分的比例.
///</summary>
[RequireComponent(typeof(RectTransform))]
public class RenderTexturePainter : MonoBehaviour
{
    const int GRID = 32;                                    //覆盖网格每边的格子数.
    /// <summary>
    /// Painters that have run Init and are not yet destroyed; ClickDraw looks up a pen's painter
    /// here.
    /// </summary>
    static List<RenderTexturePainter> m_painters = new List<RenderTexturePainter>();

    public Material canvasMat;          //显示画布的材质, mainTexture为renderTexture.
    public Material penMat;             //笔刷的材质.
    public Texture maskTexture;         //可绘画区域的遮罩.
    public Texture sourceTexture;       //笔刷画出的图案.
    public bool isErase;                //擦除模式: 笔刷经过处变回空白.
    public float brushSize = 60f;       //笔刷直径(画布像素).
    public float brushScale = 1f;

    private RenderTexture m_renderTexture;
    public RenderTexture renderTexture{get{return m_renderTexture;}}
    private bool m_isInited;
    public bool isInited{get{return m_isInited;}}
    private Vector2 m_size;             //画布像素大小.
    private bool[] m_cells = new bool[GRID * GRID];
    private int m_coveredCount;
    private bool m_isDrawing;
    private Vector2 m_lastPos;          //上一笔的位置(画布像素).

    /// <summary>
    /// 已画部分占画布的比例(0~1).
    /// </summary>
    public float coverage{
        get{return (float)m_coveredCount / m_cells.Length;}
    }

    public void Init()
    {
        // Size and texture are fixed by the first Init. Later calls keep them even after a resize
        // and only clear the grid and end the stroke.
        if(!m_renderTexture)
        {
            m_size = ((RectTransform)transform).sizeDelta;
            m_renderTexture = new RenderTexture((int)m_size.x, (int)m_size.y, 0);
        }
        canvasMat.mainTexture = m_renderTexture;
        if(!m_painters.Contains(this))
        {
            m_painters.Add(this);
        }
        ResetCanvas();
        m_isInited = true;
    }

    /// <summary>
    /// 清空画布, 当前这一笔继续.
    /// </summary>
    public void ClearCanvas()
    {
        Array.Clear(m_cells, 0, m_cells.Length);
        m_coveredCount = 0;
    }

    /// <summary>
    /// 清空画布并结束当前这一笔.
    /// </summary>
    public void ResetCanvas()
    {
        ClearCanvas();
        EndDraw();
    }

    public void EndDraw()
    {
        m_isDrawing = false;
    }

    /// <summary>
    /// 从上一笔的位置画到screenPos.
    /// </summary>
    public void Drawing(Vector3 screenPos, Camera camera = null)
    {
        Vector2 pos = ScreenToCanvas(screenPos, camera ? camera : Camera.main);
        // A stroke's first point is passed as both ends and marks a disc, while later points mark
        // a band from the last point. Radius is 60 × 1 / 2 = 30 canvas pixels.
        Mark(m_isDrawing ? m_lastPos : pos, pos, brushSize * brushScale / 2);
        m_lastPos = pos;
        m_isDrawing = true;
    }

    /// <summary>
    /// 用drawMat(其mainTexture放大penScale倍)在screenPos处盖一下, 画进rt(即本画布).
    /// drawMat是另一块画布的canvasMat时, 盖上的是那块画布已画的部分.
    /// </summary>
    public void ClickDraw(Vector3 screenPos, Camera camera, RenderTexture rt, float penScale, Material drawMat)
    {
        // If no painter uses drawMat, every cell of a grid laid over drawMat's texture is stamped,
        // which gives a full rectangle.
        RenderTexturePainter pen = m_painters.Find(p => p && p.canvasMat == drawMat);
        Vector2 penSize = pen ? pen.m_size : new Vector2(drawMat.mainTexture.width, drawMat.mainTexture.height);
        Vector2 center = ScreenToCanvas(screenPos, camera);
        for(int i = 0; i < m_cells.Length; i++)
        {
            if(!pen || pen.m_cells[i])
            {
                // For a 320-pixel pen at scale 0.5, cell 0 (centre 5, 5) lands 77.5 pixels left of
                // and below the touch point.
                Vector2 pos = center + (CellCenter(i, penSize) - penSize / 2) * penScale;
                Mark(pos, pos, Mathf.Max(penSize.x, penSize.y) / GRID * penScale / 2);
            }
        }
    }

    /// <summary>
    /// 标记(擦除模式下清除)与线段from-to距离不超过radius的格子.
    /// </summary>
    void Mark(Vector2 from, Vector2 to, float radius)
    {
        Vector2 line = to - from;
        // This is zero when from equals to; t is then 0, and the test becomes plain distance to
        // from.
        float length2 = line.x * line.x + line.y * line.y;
        for(int i = 0; i < m_cells.Length; i++)
        {
            Vector2 cell = CellCenter(i, m_size);
            // t: where the cell's nearest point lies along the stroke.
            float t = length2 > 0 ? Mathf.Clamp01(((cell.x - from.x) * line.x + (cell.y - from.y) * line.y) / length2) : 0;
            // Only cells in the other state change, so the count moves once per real change. For a
            // stroke from (0,0) to (100,0), cell (50,10) has t 0.5 and distance 10.
            if(m_cells[i] == isErase && Vector2.Distance(cell, from + line * t) <= radius)
            {
                m_cells[i] = !isErase;
                m_coveredCount += isErase ? -1 : 1;
            }
        }
    }

    static Vector2 CellCenter(int i, Vector2 size)
    {
        // Cell 33 over a 320 by 320 size is column 1, row 1, centre (15, 15).
        return new Vector2((i % GRID + 0.5f) * size.x / GRID, (i / GRID + 0.5f) * size.y / GRID);
    }

    /// <summary>
    /// 屏幕坐标转画布像素坐标(左下角为0).
    /// </summary>
    Vector2 ScreenToCanvas(Vector3 screenPos, Camera camera)
    {
        // Treats transform.position as the canvas centre and lossyScale as world units per pixel.
        // One unit right of the centre of a 400-wide canvas at scale 0.01 is x 300.
        Vector3 offset = camera.ScreenToWorldPoint(screenPos) - transform.position;
        Vector3 scale = transform.lossyScale;
        return new Vector2(offset.x / scale.x + m_size.x / 2, offset.y / scale.y + m_size.y / 2);
    }

    void OnDestroy()
    {
        m_painters.Remove(this);
    }
}
