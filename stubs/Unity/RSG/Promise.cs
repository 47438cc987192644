// Stand-in for RSG.Promise (C# promises): settled once, handlers run when it settles (or at once if it already has).
using System;
using System.Collections.Generic;

namespace RSG
{
    public interface IPromise
    {
        IPromise Then(Action onResolved);
        IPromise Catch(Action<Exception> onRejected);
    }

    public interface IPromise<PromisedT>
    {
        IPromise Then(Action<PromisedT> onResolved);
        IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected);
        IPromise<PromisedT> Catch(Action<Exception> onRejected);
    }

    public class Promise<PromisedT> : IPromise<PromisedT>
    {
        private int m_State;
        private PromisedT m_Value;
        private Exception m_Error;
        private List<Action> m_Handlers = new List<Action>();

        public void Resolve(PromisedT value)
        {
            m_Value = value;
            Settle(1);
        }

        public void Reject(Exception ex)
        {
            m_Error = ex;
            Settle(2);
        }

        private void Settle(int state)
        {
            // Settling a second time is silently ignored here, whereas RSG throws a
            // PromiseStateException when Resolve or Reject is called on a promise that is no
            // longer pending.
            if (m_State != 0)
            {
                return;
            }
            m_State = state;
            var handlers = m_Handlers;
            m_Handlers = null;
            handlers.ForEach(h => h());
        }

        private void OnSettled(Action handler)
        {
            if (m_State == 0)
            {
                m_Handlers.Add(handler);
            }
            else
            {
                handler();
            }
        }

        public IPromise Then(Action<PromisedT> onResolved)
        {
            return Then(onResolved, null);
        }

        // As RSG: a rejection goes on to the returned promise after onRejected; a throwing handler rejects it.
        public IPromise Then(Action<PromisedT> onResolved, Action<Exception> onRejected)
        {
            var result = new Promise();
            OnSettled(() =>
            {
                try
                {
                    if (m_State == 1)
                    {
                        onResolved?.Invoke(m_Value);
                        result.Resolve();
                        return;
                    }
                    onRejected?.Invoke(m_Error);
                    result.Reject(m_Error);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            });
            return result;
        }

        public IPromise<PromisedT> Catch(Action<Exception> onRejected)
        {
            var result = new Promise<PromisedT>();
            OnSettled(() =>
            {
                try
                {
                    if (m_State == 2)
                    {
                        onRejected(m_Error);
                    }
                    result.Resolve(m_Value);
                }
                catch (Exception e)
                {
                    result.Reject(e);
                }
            });
            return result;
        }
    }

    public class Promise : IPromise
    {
        private Promise<object> m_Inner = new Promise<object>();

        public void Resolve()
        {
            m_Inner.Resolve(null);
        }

        public void Reject(Exception ex)
        {
            m_Inner.Reject(ex);
        }

        public IPromise Then(Action onResolved)
        {
            return m_Inner.Then(v => onResolved?.Invoke());
        }

        public IPromise Catch(Action<Exception> onRejected)
        {
            var result = new Promise();
            m_Inner.Catch(onRejected).Then(v => result.Resolve(), result.Reject);
            return result;
        }
    }
}
