/*
 * Full-screen effect for the camera it sits on. SetValue copies effect into a private material on
 * first use, so the shared asset stays untouched, and writes each valList entry whose property the
 * shader has. OnRenderImage then blits the camera image through that copy, or copies it unchanged
 * when there is none.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia
{
    /// <summary>
    /// 可以单独使用 
    /// 挂在相机上
    /// 会将在材质列表里设置的值赋值给材质球
    /// </summary>
    public class UGUIPostProcessing : MonoBehaviour
    {
        [SerializeField]
        public List<MaterialProcessData> valList = new List<MaterialProcessData>();
        public Material effect;
        Material instanceEffect;
        void Awake()
        {
            SetValue();
        }
        /// <summary>
        /// Can be called again after editing valList; the same copy is reused and updated.
        /// </summary>
        public void SetValue()
        {
            if (effect == null)
            {
                return;
            }
            if (instanceEffect == null)
            {
                instanceEffect = new Material(effect);
            }
            foreach (var item in valList)
            {
                if (instanceEffect.HasProperty(item.name))
                {
                    // Vector2, Vector3 and Vector4 entries all read v4.
                    if (item.type == EMaterialProcessData.Vector4 || item.type == EMaterialProcessData.Vector3 || item.type == EMaterialProcessData.Vector2)
                    {
                        instanceEffect.SetVector(item.name, item.v4);
                    }
                    if (item.type == EMaterialProcessData.Color)
                    {
                        instanceEffect.SetColor(item.name, item.color);
                    }
                    if (item.type == EMaterialProcessData.Float)
                    {
                        instanceEffect.SetFloat(item.name, item.f1);
                    }
                    if (item.type == EMaterialProcessData.Int)
                    {
                        // Int entries are written with SetFloat.
                        instanceEffect.SetFloat(item.name, item.intValue);
                    }
                }
            }
        }
        private void OnRenderImage(RenderTexture source, RenderTexture destination)
        {
            if (instanceEffect == null)
            {
                Graphics.Blit(source, destination);//隐藏时候也可以显示
            }
            else
            {
                Graphics.Blit(source, destination, instanceEffect);
            }
        }
    }

    [System.Serializable]
    public class MaterialProcessData
    {
        /// <summary>
        /// Property name as the shader declares it; type decides which value field below is read.
        /// </summary>
        public string name;
        public EMaterialProcessData type;
        public string value;
        public Color color;
        public Vector4 v4;
        public float f1;
        public int intValue;
    }
}
