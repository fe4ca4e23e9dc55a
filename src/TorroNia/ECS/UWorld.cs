/*
 * Holds shared world state: a list of entities, a list of entity templates and a per-type pool of
 * spare components. CreateEntity registers a new entity and can fill it from a template by
 * creating each listed component and system type. The query methods scan entityList in creation
 * order and return the first match or a list of all matches. RemoveEn unlists an entity. AddUCom
 * returns components to the pool, and GetUCom takes them back out or builds new ones. Init sets
 * isInit and then notifies OnInit subscribers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorroNia.ECS
{
    public class UWorld
    {
        public bool isInit = false;
        /// <summary>
        /// A single shared world created when the type initializes; every caller that goes through
        /// active sees the same lists and pool.
        /// </summary>
        public static UWorld active=new UWorld();
        public List<UEntity> entityList=new List<UEntity>();
        /// <summary>
        /// Spare components, keyed by the hash code of each component's runtime type.
        /// </summary>
        public Dictionary<int, List<UComponent>> comPool = new Dictionary<int,List<UComponent>>();

        public List<TemplateEntity> templateEntity = new List<TemplateEntity>();
        public event Action OnInit;
        /// <summary>
        /// Sets the flag before raising OnInit, so handlers already see isInit as true; with no
        /// subscribers only the flag changes.
        /// </summary>
        public void Init() {

            isInit = true;
            if (OnInit != null)
            {
                OnInit();
            }
        }
        /// <summary>
        /// A template of -1 means no template. The entity is listed before the lookup, so an
        /// unknown id still returns a registered, empty entity and logs an error. The first
        /// template with a matching id is used, and its components are added before its systems.
        /// </summary>
        public UEntity CreateEntity(int template = -1)
        {
            UEntity ue = new UEntity();
            entityList.Add(ue);
            if (template != -1)
            {
                TemplateEntity te = null;
                for (int i = 0; i < this.templateEntity.Count; i++)
                {
                    if (this.templateEntity[i].id == template)
                    {
                        te = this.templateEntity[i];
                        break;
                    }
                }
                if (te != null)
                {
                    for (int comIndex = 0; comIndex < te.uComponent.Count; comIndex++)
                    {
                        ue.AddComponent<UBaseComponent>(Activator.CreateInstance(te.uComponent[comIndex]) as UBaseComponent);
                    }
                    for (int sysIndex = 0; sysIndex < te.system.Count; sysIndex++)
                    {
                        ue.AddUSystem<USystem>(Activator.CreateInstance(te.system[sysIndex]) as USystem);
                    }
                }
                else
                {
                    Debug.LogError("没有查询到Entity" + template);
                }
            }
            return ue;
        }

        /// <summary>
        /// Returns the first entity in creation order that is a T, or null.
        /// </summary>
        public T GetEntity<T>() where T :UEntity {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i] is T) {
                    return entityList[i] as T;
                }
            }
            return null;
        }

        /// <summary>
        /// A linear scan that returns the first entity holding a T component, or null if there is
        /// none.
        /// </summary>
        public UEntity GetEntityWithCom<T>() where T : UBaseComponent
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsComponent<T>())
                {
                    return entityList[i];
                }
            }
            return null;
        }

        public UEntity GetEntityWithCom<T,T2>() where T : UBaseComponent where T2:UBaseComponent
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsComponent<T>() && entityList[i].IsComponent<T2>())
                {
                    return entityList[i];
                }
            }
            return null;
        }
        public UEntity GetEntityWithCom<T, T2,T3>() where T : UBaseComponent where T2 : UBaseComponent where T3:UBaseComponent
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsComponent<T>() && entityList[i].IsComponent<T2>()&& entityList[i].IsComponent<T3>())
                {
                    return entityList[i];
                }
            }
            return null;
        }
        /// <summary>
        /// Always returns a new list, which is empty when no entity has a T.
        /// </summary>
        public List<UEntity> GetEntityWithComList<T>() where T : UBaseComponent
        {
            List<UEntity> list = new List<UEntity>();
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsComponent<T>())
                {
                    list.Add(entityList[i]);
                }
            }
            return list;
        }
        public UEntity GetEntityWithSys<T>() where T : USystemMono
        {
            for (int i = 0; i < entityList.Count; i++)
            {
                if (entityList[i].IsSystem<T>())
                {
                    return entityList[i];
                }
            }
            return null;
        }
        #region
        public void AddUCom(UComponent u) {
            int typeKey = u.GetType().GetHashCode();
            if (comPool.ContainsKey(typeKey)) { 
                comPool[typeKey].Add(u);
                return;
            }
            List<UComponent> newU = new List<UComponent>();
            newU.Add(u);
            comPool.Add(typeKey, newU);
        }
        /// <summary>
        /// Takes the most recently pooled instance. After AddUCom(a) and then AddUCom(b) of one
        /// type, successive calls return b, then a, then a freshly constructed T.
        /// </summary>
        public T GetUCom<T>() where T : UComponent, new()
        {

            int typeKey = typeof(T).GetHashCode();
            if (comPool.ContainsKey(typeKey) && comPool[typeKey].Count > 0)
            {
                var list = comPool[typeKey];
                var u = list[list.Count - 1];
                comPool[typeKey].RemoveAt(list.Count-1);
                return (T)u;
            }
            return new T();
        }
        #endregion
        
        /// <summary>
        /// Sets isDestroy and removes the entity from the list; the flag makes any repeat call
        /// return at once.
        /// </summary>
        public void RemoveEn(UEntity ue)
        {
            if (ue.isDestroy) {
                return;
            }
            ue.isDestroy = true;
            entityList.Remove(ue);
        }
    }

}
