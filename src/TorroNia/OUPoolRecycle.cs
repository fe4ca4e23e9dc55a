using UnityEngine;
namespace TorroNia
{
    //这里面的组件会被池子回收
    public class OUPoolRecycle : MonoBehaviour
    {

    }
}
