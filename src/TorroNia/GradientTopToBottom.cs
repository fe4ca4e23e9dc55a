/*
 * Vertex colour effect for UI graphics that tints each vertex by its height in the mesh, from
 * bottomColor at the lowest vertex to topColor at the highest. ModifyMesh expands the mesh into a
 * triangle list, ApplyGradient finds the vertical extent and lerps each colour, and the recoloured
 * list then replaces the mesh.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System.Collections.Generic;

namespace TorroNia
{
    [AddComponentMenu("UI/Effects/GradientTopToBottom")]
    public class GradientTopToBottom : BaseMeshEffect
    {
        [SerializeField]
        private Color32 topColor = Color.white;
        [SerializeField]
        private Color32 bottomColor = Color.black;
        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            List<UIVertex> vertexList = new List<UIVertex>();
            // The triangle stream repeats shared vertices, so each copy is tinted on its own.
            vh.GetUIVertexStream(vertexList);
            int nCount = vertexList.Count;
            if (nCount == 0)
                return;
            ApplyGradient(vertexList, 0, nCount);
            vh.Clear();
            vh.AddUIVertexTriangleStream(vertexList);
        }

        private void ApplyGradient(List<UIVertex> vertexList, int start, int end)
        {
            float bottomY = vertexList[0].position.y;
            float topY = vertexList[0].position.y;

            for (int i = start; i < end; i++)
            {
                float y = vertexList[i].position.y;
                if (y > topY)
                {
                    topY = y;
                }
                else if (y < bottomY)
                {
                    bottomY = y;
                }
            }

            float uiElementHeight = topY - bottomY;

            for (int i = start; i < end; i++)
            {
                UIVertex uiVertex = vertexList[i];
                // The factor runs from 0 at bottomY to 1 at topY, so a vertex halfway up gets the
                // mid colour.
                uiVertex.color = Color32.Lerp(bottomColor, topColor, (uiVertex.position.y - bottomY) / uiElementHeight);
                vertexList[i] = uiVertex;
            }
        }
    }
}
