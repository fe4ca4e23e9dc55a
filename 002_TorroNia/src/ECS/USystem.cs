using UnityEngine;
namespace TorroNia.ECS
{
    public class USystem : IMa
    {
        /// <summary>
        /// Has no setter, so it always reads false.
        /// </summary>
        public bool IsInit
        {
            get;
        }

        public void Release()
        {
            
        }

        public void Init()
        {
            
        }
    }
}
