/*
 * Mesh effect for a UI Text that recolours each glyph's vertices, giving its upper corners
 * colorTop and its lower corners colorBottom. ModifyMesh copies the vertex stream as triangles,
 * ModifyVertices recolours it, and the list replaces the mesh.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class TextVerticalGradientTwoColor : BaseMeshEffect
{

    public Color colorTop = Color.red;
    public Color colorBottom = Color.green;

    protected TextVerticalGradientTwoColor()
    {
    }

    private static void setColor(List<UIVertex> verts, int index, Color32 c)
    {
        var v = verts[index];
        v.color = c;
        verts[index] = v;
    }

    //通过顶点着色的方法使字体渐变，横版字的顶点顺序0-5是按字顺时针来排的。  
    void ModifyVertices(List<UIVertex> verts)
    {
        // Each glyph is two triangles, six stream vertices: indices 0, 1 and 5 are top corners,
        // and 2, 3 and 4 are bottom ones.
        for (var i = 0; i < verts.Count; i += 6)
        {
            setColor(verts, i, colorTop);
            setColor(verts, i + 1, colorTop);
            setColor(verts, i + 2, colorBottom);

            setColor(verts, i + 3, colorBottom);
            setColor(verts, i + 4, colorBottom);
            setColor(verts, i + 5, colorTop);
        }
    }

    public override void ModifyMesh(VertexHelper vh)
    {
        if (!IsActive())
            return;

        var verts = new List<UIVertex>(vh.currentVertCount);
        vh.GetUIVertexStream(verts);

        ModifyVertices(verts);

        vh.Clear();
        vh.AddUIVertexTriangleStream(verts);
    }
}
