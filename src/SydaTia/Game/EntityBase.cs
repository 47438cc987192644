/*
 * An entity that owns and ticks its components, plus a small generic state machine.
 * FSMStateMachine asks its stateFactory for a state by type, exits the old state, enters the new
 * one, and forwards per-frame updates to the current state's Execute together with the owner. The
 * factory either caches one instance per state type or builds a new one on every request.
 */
using System;
using System.Collections.Generic;

namespace SydaTia.Game
{
    public class EntityBase
    {
        private List<BaseComponent> m_Components = new List<BaseComponent>();

        public int EntityID { get; set; }

        public void AddComponent(BaseComponent compo)
        {
            // InitComponent runs before Start, so a component already knows its entity when Start
            // runs.
            compo.InitComponent(this);
            m_Components.Add(compo);
            compo.Start();
        }

        public void Tick(float deltaTime)
        {
            // Count is read on every pass, so a component added during a tick is ticked in that
            // same pass.
            for (int i = 0; i < m_Components.Count; i++)
            {
                m_Components[i].Tick(deltaTime);
            }
        }

        public void Dispose()
        {
            // The foreach means OnDestory must not add or remove components, or the enumeration
            // throws.
            foreach (var compo in m_Components)
            {
                compo.OnDestory();
            }
            m_Components.Clear();
        }
    }

    public abstract class FSMState<T>
    {
        public virtual void Enter(T owner)
        {
        }

        public virtual void Execute(T owner, float dt)
        {
        }

        public virtual void Exit(T owner)
        {
        }
    }

    // Hands out states by type: a cached one, or a new one each time with alwaysCreate.
    public class FSMStateFactory<T>
    {
        private bool m_AlwaysCreate;
        private Dictionary<Type, FSMState<T>> m_States = new Dictionary<Type, FSMState<T>>();

        public FSMStateFactory(bool alwaysCreate)
        {
            m_AlwaysCreate = alwaysCreate;
        }

        public FSMState<T> GetState<S>() where S : FSMState<T>, new()
        {
            // With alwaysCreate, each request replaces the cached entry, so states keep no data
            // between visits.
            if (m_AlwaysCreate || !m_States.ContainsKey(typeof(S)))
            {
                m_States[typeof(S)] = new S();
            }
            return m_States[typeof(S)];
        }
    }

    public class FSMStateMachine<T>
    {
        private T m_Owner;
        private FSMState<T> m_CurrentState;

        /// <summary>
        /// Must be set before the first SetCurrentState call; otherwise the call throws, possibly
        /// after the old state's Exit has already run.
        /// </summary>
        public FSMStateFactory<T> stateFactory { get; set; }

        public FSMStateMachine(T owner)
        {
            m_Owner = owner;
        }

        public void SetCurrentState<S>() where S : FSMState<T>, new()
        {
            // On the first switch there is no current state, so only Enter runs.
            m_CurrentState?.Exit(m_Owner);
            m_CurrentState = stateFactory.GetState<S>();
            m_CurrentState.Enter(m_Owner);
        }

        public void UpdateState(float dt)
        {
            m_CurrentState?.Execute(m_Owner, dt);
        }
    }
}
