/*
 * Draws a ring as a UI Graphic. OnPopulateMesh sizes the outer radius to half the shorter side of
 * the rect and derives the inner radius from thickness. DrawCircle then emits one quad per
 * subdivision, with UVs projected from each vertex position through the rect size and pivot.
 * ExecuteInEditMode lets the ring run in the editor too.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class UICircle : Graphic
{
    [SerializeField]
    private float thickness = 0.1f;
    [SerializeField]
    private int subdivisions = 20;

    public float Thickness
    {
        get
        {
            return thickness;
        }
        set
        {
            thickness = value;
        }
    }

    public int Subdivisions
    {
        get
        {
            return subdivisions;
        }
        set
        {
            subdivisions = value;
        }
    }

    protected override void OnPopulateMesh(VertexHelper vh)
    {
        vh.Clear();

        float outerRadius = Mathf.Min(rectTransform.rect.width, rectTransform.rect.height) / 2.0f;

        // Thickness is a fraction of the outer radius. On a 200×100 rect the outer radius is 50,
        // so thickness 0.1 gives an inner radius of 45, and thickness 1 gives 0, a filled disc.
        float innerRadius = outerRadius * (1 - thickness);
        DrawCircle(vh, innerRadius, outerRadius, color, color);
    }

    private void DrawCircle(VertexHelper vh, float innerRadius, float outerRadius, Color innerColor, Color outerColor)
    {
        // Each quad spans subdivisionAngle degrees, so 20 subdivisions gives 18° per quad, with
        // angles rotated about Vector3.back from up.
        float subdivisionAngle = 360f / subdivisions;

        UIVertex[] positions = { UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert, UIVertex.simpleVert };

        for (var i = 0; i < subdivisions; i++)
        {
            var firstDirection = (Quaternion.AngleAxis(subdivisionAngle * i, Vector3.back) * Vector2.up);
            var secondDirection = (Quaternion.AngleAxis(subdivisionAngle * (i + 1), Vector3.back) * Vector2.up);

            // The vertices run outer-second, inner-second, inner-first, outer-first, which is the
            // order AddUIVertexQuad splits into two triangles.
            positions[0].position = secondDirection * outerRadius;
            positions[0].color = outerColor;
            positions[0].uv0 = ProjectUV(positions[0].position);

            positions[1].position = secondDirection * innerRadius;
            positions[1].color = innerColor;
            positions[1].uv0 = ProjectUV(positions[1].position);

            positions[2].position = firstDirection * innerRadius;
            positions[2].color = innerColor;
            positions[2].uv0 = ProjectUV(positions[2].position);

            positions[3].position = firstDirection * outerRadius;
            positions[3].color = outerColor;
            positions[3].uv0 = ProjectUV(positions[3].position);

            vh.AddUIVertexQuad(positions);
        }
    }

    //Generate UVs so that texture is bent in shape of a ring
    private Vector2 ProjectUV(Vector3 pos)
    {
        //x is inverted to match the texture's clamp setting
        return new Vector2(-pos.x / rectTransform.rect.width + rectTransform.pivot.x, pos.y / rectTransform.rect.height + rectTransform.pivot.y);
    }
}
