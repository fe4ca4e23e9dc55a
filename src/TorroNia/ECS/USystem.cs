using UnityEngine;
namespace TorroNia.ECS
{
    public class USystem : IMa
    {
        /// <summary>
        /// A system sets it once its Init is done; the entity's template systems are initialised
        /// with the entity and released with it.
        /// </summary>
        public bool IsInit
        {
            get; protected set;
        }

        public virtual void Release()
        {
            
        }

        public virtual void Init()
        {
            
        }
    }
}
