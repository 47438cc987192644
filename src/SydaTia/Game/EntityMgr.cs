/*
 * Keeps the live entities, gives each a sequential EntityID when it registers, and forwards each
 * Tick call to all of them in registration order.
 */
using System.Collections.Generic;
using Ixberex;

namespace SydaTia.Game
{
    public class EntityMgr : TSingleton<EntityMgr>
    {
        private List<EntityBase> _entities = new List<EntityBase>();
        private int _nCounter;

        /// <summary> 新建实体. </summary>
        public void RegisterEntity(EntityBase entity)
        {
            // IDs start at 0 and are not reused after an entity unregisters.
            entity.EntityID = this._nCounter++;

            this._entities.Add(entity);
        }

        /// <summary> 移除实体. </summary>
        /// <param name="entity"></param>
        public void UnRegisterEntity(EntityBase entity)
        {
            // Dispose runs whether or not the entity was in the list.
            this._entities.Remove(entity);

            entity.Dispose();
        }

        /// <summary> 更新方法. </summary>
        /// <param name="fDeltaTime"></param>
        public void Tick(float fDeltaTime)
        {
            for (int index = 0; index < this._entities.Count; index++)
            {
                this._entities[index].Tick(fDeltaTime);
            }
        }

    }
}
