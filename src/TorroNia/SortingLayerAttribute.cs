using UnityEngine;
namespace TorroNia
{
    /// <summary>
    /// 在使用注意ddp.sortingLayerID不能转成int类型否则会报错
    /// </summary>
    public class SortingLayerAttribute : PropertyAttribute
    {
    }
}
