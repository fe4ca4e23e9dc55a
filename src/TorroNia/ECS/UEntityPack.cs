/*
 * Waits until a set of entities have all finished init, then calls back once with the list. Create
 * spawns a new GameObject whose UEntityPackMono polls each entity's isInit on every FixedUpdate.
 * When all are true it invokes the callback, and it destroys itself on the next FixedUpdate.
 */
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia.ECS
{
    public class UEntityPack
    {
        public static void Create(List<GameObject> go, System.Action<List<UEntity>> action)
        {
            List<UEntity> en = new List<UEntity>();
            for (int i = 0; i < go.Count; i++)
            {
                // Takes the entity of the first USystemMono on each object, as that behaviour
                // holds it at call time.
                USystemMono system = go[i].GetComponent<USystemMono>();
                en.Add(system.entity);
            }
            Create(en, action);
        }

        public static void Create(List<UEntity> en, System.Action<List<UEntity>> action)
        {
            GameObject newGo = new GameObject();
            UEntityPackMono uep = newGo.AddComponent<UEntityPackMono>();
            uep.en = en;
            uep.onComplete = action;
        }
    }

    public class UEntityPackMono : MonoBehaviour
    {
        public List<UEntity> en;
        public System.Action<List<UEntity>> onComplete;
        private bool isInit = false;
        private bool isDestroy = false;

        public void FixedUpdate()
        {
            if (isDestroy)
            {
                DestroyImmediate(this.gameObject);
                return;
            }
            if (isInit)
            {
                return;
            }
            isInit = true;
            // An empty list passes at once, so the callback fires on the first FixedUpdate with an
            // empty list.
            for (int i = 0; i < en.Count; i++)
            {
                if (!en[i].isInit)
                {
                    isInit = false;
                    break;
                }
            }
            if (isInit)
            {
                if (onComplete != null)
                {
                    onComplete(en);
                }
                isDestroy = true;
            }
        }
    }
}
