using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    public class Gradient : BaseMeshEffect
    {
        public Color32 leftColor = Color.white;
        public Color32 rightColor = Color.black;

        public override void ModifyMesh(VertexHelper vh)
        {
            if (!IsActive())
                return;

            int count = vh.currentVertCount;
            if (count == 0)
                return;

            List<UIVertex> vertexList = new List<UIVertex>();
            for (int i = 0; i < count; i++)
            {
                UIVertex uiVertex = new UIVertex();
                vh.PopulateUIVertex(ref uiVertex, i);
                vertexList.Add(uiVertex);
            }

            // Seeded from the first and last vertex, and the loop over every vertex widens the range
            // from there.
            var leftX = vertexList[0].position.x; //获取最左顶点 x坐标的值
            var rightX = vertexList[vertexList.Count - 1].position.x; //获取最右顶点的 x坐标的值
            for (int j = 0; j < count; j++)//遍历顶点  并查找 出x坐标的值的极限值
            {
                float x = vertexList[j].position.x;
                if (x > rightX)
                    rightX = x;
                else if (x < leftX)
                    leftX = x;
            }

            // A zero width gives NaN in the division, and Clamp01 does not remove NaN.
            float width = rightX - leftX;//横向顶点极限之差
            for (int k = 0; k < count; k++)//遍历顶点
            {
                UIVertex uiVertex = vertexList[k];//获取顶点
                // Horizontal lerp: a vertex at x=25 in the range 0 to 100 gets 25% of the way to
                // rightColor.
                Color32 color = Color32.Lerp(leftColor, rightColor, Mathf.Clamp01((uiVertex.position.x - leftX) / width));//计算 顶点颜色值
                uiVertex.color = color;//设置顶点颜色值
                vh.SetUIVertex(uiVertex, k);//设置修改后的顶点
            }
        }
    }
}
