/*
 * A MonoBehaviour carries one serialized BaseDataPOD. GetData and To both downcast with as, so
 * they return null when the stored object is not of the requested subtype.
 */
using UnityEngine;

namespace TorroNia
{
    public class BaseDataMB : MonoBehaviour
    {
        [SerializeField]
        public BaseDataPOD data;
        public T GetData<T>() where T : BaseDataPOD
        {
            return data as T;
        }
        void Start()
        {

        }
    }
    [System.Serializable]
    public class BaseDataPOD: ECS.UComponent
    {

        public T To<T>() where T : BaseDataPOD
        {
            return this as T;
        }
    }
}
