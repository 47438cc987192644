/*
 * Entity components share a base with empty virtual lifecycle hooks, and InitComponent stores the
 * owning EntityBase. The state-machine component calls the base first so m_Owner is set, builds
 * its machine around that owner, and then advances it in Tick. Tick does nothing until
 * InitComponent has run. The render component only keeps the ResLoader passed to its constructor,
 * and EntityData only keeps its owner.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public class BaseComponent
    {
        protected EntityBase m_Owner;

        public virtual void InitComponent(EntityBase owner)
        {
            m_Owner = owner;
        }

        public virtual void Start()
        {
        }

        public virtual void Tick(float deltaTime)
        {
        }

        public virtual void OnDestory()
        {
        }

        public virtual void OnDrawGizmos()
        {
        }
    }
    public class EntityFSMCompo : BaseComponent
    {
        protected FSMStateMachine<EntityBase> m_FSMEntity;

        public FSMStateMachine<EntityBase> fsmMachine
        {
            get { return m_FSMEntity; }
        }

        public override void InitComponent(EntityBase owner)
        {
            base.InitComponent(owner);
            // Must come after base.InitComponent, since the machine is built with m_Owner.
            m_FSMEntity = new FSMStateMachine<EntityBase>(m_Owner);
            m_FSMEntity.stateFactory = new FSMStateFactory<EntityBase>(false);
        }

        public override void Tick(float deltaTime)
        {
            if (m_FSMEntity != null)
            {
                m_FSMEntity.UpdateState(deltaTime);
            }
        }
    }

    public class EntityRenderCompo : BaseComponent
    {
        protected ResLoader m_Loader;

        public EntityRenderCompo(ResLoader loader)
        {
            m_Loader = loader;
        }

        public override void OnDestory()
        {
        }
    }

    public class EntityData
    {
        protected EntityBase m_Owner;

        public EntityData(EntityBase owner)
        {
            m_Owner = owner;
        }
    }
}
