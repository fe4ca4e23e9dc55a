/*
 * Adapts a TextMesh label for the 3D map. When a Map3DInit instance exists, the label takes the
 * map material, keeps its font texture, rises by offsetPos and is rescaled by highRate.
 * ModifyFontSize sets fixed size values, while ModifyRatio scales whatever values are currently
 * set.
 */
using UnityEngine;

public class Map3DTextPrefab : MonoBehaviour
{
    public Material map3DMat;
    public Vector3 offsetPos = new Vector3(0, 0.01f, 0);
    public float characterSize = 0.1f;
    public int fontSize = 42;
    // 高倍缩减比例，因为3D字变得更大了需要缩小一半
    public float highRate = 4;
    void Start()
    {
        if (TorroNia.SingletonMono<Map3DInit>.I != null)
        {
            SwitchMaterial();
        }
    }

    public void SwitchMaterial()
    {
        MeshRenderer meshRenderer = GetComponent<MeshRenderer>();
        if (meshRenderer != null)
        {
            // The font atlas is copied onto map3DMat before the swap; without it the glyphs would
            // lose their texture. map3DMat is shared, so the last label processed sets its
            // texture.
            map3DMat.mainTexture = meshRenderer.material.mainTexture;
            meshRenderer.material = map3DMat;
        }
        transform.localPosition  += offsetPos;
        ModifyRatio();
    }

    /// <summary>
    /// 修改大小
    /// </summary>
    public void ModifyFontSize()
    {
        TextMesh txm = GetComponent<TextMesh>();
        if (txm != null)
        {
            txm.characterSize = characterSize;
            txm.fontSize = fontSize;
        }
    }


    /// <summary>
    /// 修改比例
    /// </summary>
    public void ModifyRatio()
    {
        TextMesh txm = GetComponent<TextMesh>();
        if (txm != null)
        {
            // Example with the defaults: characterSize 0.1 becomes 0.025 and fontSize 42 becomes
            // 168. Each call compounds the change, and the cast to int truncates the font size.
            txm.characterSize = txm.characterSize/highRate;
            txm.fontSize = (int)(txm.fontSize*highRate);
        }
    }
}
