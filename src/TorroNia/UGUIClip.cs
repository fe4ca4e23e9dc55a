/*
 * Clips renderers inside a UI area by giving their shaders the area's world-space corners. Clip
 * reads content's corners, then walks every renderer under the target, including inactive ones. A
 * shared material qualifies if its shader name ends in _Clip, or if replaceShader has a shader
 * named after it plus _Clip. For each such material it swaps the shader if needed and sets _MinX,
 * _MinY, _MaxX and _MaxY. The bounds are taken when Clip runs, so moving content later needs
 * another call.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorroNia
{
    /// <summary>
    /// ugui裁剪
    /// 1shader规范 就是shader在 Name "UGUI/superframe_Clip" 中Clip结尾要带_clip
    /// 2材质球的属性规范_MinX _MinY _MaxX _MaxY 这4个属性必须要有定义必须中重载
    /// 3实现流程 先获取Content的四个点的位置，全局屏幕坐标
    /// 4将位置传入 到 targetObj里所有的带材质球的渲染器 里 如果shader 匹配不上就不修改
    /// </summary>
    public class UGUIClip : MonoBehaviour
    {
        public bool isEnable = true;
        public RectTransform content;
        public GameObject targetNode;
        /// <summary>
        /// Limits the OnEnable clip to the first enable.
        /// </summary>
        private bool isOne = false;
        public Shader[] replaceShader;
        void Awake()
        {
            if (targetNode != null)
            {
                Clip(targetNode);
            }
        }
        private void OnEnable()
        {
            if (isEnable && !isOne)
            {
                Clip();
                isOne = true;
            }
        }

        public void Clip(GameObject target = null)
        {
            if (content == null)
            {
                content = GetComponent<RectTransform>();
            }
            Vector3[] cornders = new Vector3[4];
            content.GetWorldCorners(cornders);
            // GetWorldCorners fills bottom-left, top-left, top-right, bottom-right, so corner 0
            // holds the minimum and corner 2 the maximum.
            var minX = cornders[0].x;
            var minY = cornders[0].y;
            var maxX = cornders[2].x;
            var maxY = cornders[2].y;
            Renderer[] rens = null;
            if (target != null)
            {
                rens = target.GetComponentsInChildren<Renderer>(true);
            }
            else
            {
                rens = transform.GetComponentsInChildren<Renderer>(true);
            }
            Shader clipShader = null;
            Dictionary<string, Shader> shaderDic = new Dictionary<string, Shader>();
            for (int i = 0; i < replaceShader.Length; i++)
            {
                // Dictionary.Add throws if two replacement shaders share a name.
                shaderDic.Add(replaceShader[i].name, replaceShader[i]);
            }
            for (int i = 0; i < rens.Length; i++)
            {
                var mr = rens[i];
                // Shared materials are changed, so every renderer using the same material sees the
                // new shader and bounds.
                foreach (Material mat in mr.sharedMaterials)
                {
                    var sName = mat.shader.name;
                    bool isModifyShader = sName.EndsWith("_Clip");
                    var clipName = isModifyShader ? sName : sName + "_Clip";
                    bool isSet = isModifyShader;
                    if (!isModifyShader)
                    {
                        if (shaderDic.ContainsKey(clipName))
                        {
                            clipShader = shaderDic[clipName];
                            isSet = true;
                        }
                    }
                    if (isSet)
                    {
                        if (!isModifyShader)
                        {
                            mat.shader = clipShader;//切换shader
                        }
                        // A material without _MinX still gets the shader swap but no bounds.
                        if (mat.HasProperty("_MinX"))
                        {
                            //修改属性控制裁剪大小
                            mat.SetFloat("_MinX", minX);
                            mat.SetFloat("_MinY", minY);
                            mat.SetFloat("_MaxX", maxX);
                            mat.SetFloat("_MaxY", maxY);
                        }
                    }
                }
            }
        }
    }
}
