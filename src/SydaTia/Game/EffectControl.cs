/*
 * Places pooled particle effects in the scene or in UI. Each Play method allocates a named object
 * from GameObjectPoolMgr and makes sure it has a ParticleCtrller, then parents and positions it.
 * If the pool returns nothing, the method exits early: it returns nothing, returns null, or
 * invokes the callback. InitEffectControl stores the ResLoader that GameplayMgr passes in from
 * InitGamePool. PlayGetBigCoinsEffect also tweens its effect toward a target. PlayUiEffect moves
 * its effect onto layer 5 and sets up a DoozyUI UIEffect on the "UI" sorting layer.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DoozyUI;
using Ixberex;
using SydaTia.Game;

namespace SydaTia.Game
{
public class EffectControl : TMonoSingleton<EffectControl>
{
    ResLoader m_Loader;
    [SerializeField] LineRenderer m_LineDirection;
    [SerializeField] LineRenderer m_LineRetry;
    [SerializeField] LineRenderer m_LineGuide;

    public void InitEffectControl(ResLoader loader)
    {
        Log.i("InitEffectControl.");
        m_Loader = loader;
        Init();
    }

    void Init()
    {
    }

    /// <summary>
    /// Clears leftover particles before reparenting and restarting, so a reused system starts empty
    /// at the new position.
    /// </summary>
    void PlayParticleSystem(GameObject p, Vector3 position)
    {
        ParticleSystem myParticalSys = p.GetComponent<ParticleSystem>();
        myParticalSys.Clear(); 
        myParticalSys.transform.SetParent(this.transform);
        myParticalSys.transform.position = position;
        myParticalSys.Play();
    }

    /// <summary>
    /// Estimates play length in seconds. A looping emitter gives -1, and disabled emission gives 0.
    /// Otherwise the result is start delay plus start lifetime, or start delay plus the larger of
    /// duration and lifetime when rateOverDistance is positive. Example: delay 0.2, duration 1,
    /// lifetime 1.5 and distance rate 0 give 0.2 + 1.5 = 1.7.
    /// </summary>
    float ParticleSystemLength(ParticleSystem ps)
    {
        float length = 0.0f;
        if (ps.emission.enabled)
        {
            if (ps.main.loop)
            {
                return -1f;
            }
            else
            {
                float tmpLength = 0.0f;
                if (ps.emission.rateOverDistanceMultiplier <= 0.0f)
                {
                    tmpLength = ps.main.startDelayMultiplier + ps.main.startLifetimeMultiplier;
                }
                else
                {
                    tmpLength = ps.main.startDelayMultiplier + Mathf.Max(ps.main.duration, ps.main.startLifetimeMultiplier);
                }

                if (tmpLength > length)
                {
                    length = tmpLength;
                }
            }
        }

        return length;
    }

    public void PlayEff(Vector3 pos,string name)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

        if (eff == null)
        {
            return;
        }

        eff.AddMissingComponent<ParticleCtrller>();
        
        // Unlike the other effects, this one goes under GameplayMgr's effect root rather than
        // under this object.
        eff.transform.SetParent(TMonoSingleton<GameplayMgr>.S.trsRootEffect);
        eff.transform.position = pos;
    }

    /// <summary>
    /// If the pool has no effect, the callback still fires at once, so the caller's follow-up runs
    /// either way.
    /// </summary>
    public void PlayGetBigCoinsEffect(Transform trs,Vector3 src,Vector3 des,Action callback = null,float duration = 0.5f)
    {
        var effect = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("Eff_DiamondBigGet");
        
        if (effect == null)
        {
            callback?.Invoke();
            return;
        }

        // SetMaxTimeUseless is called before the flight, and ResetMaxTimeUseful(-1) is called in
        // the completion handler, so these two calls bracket the tween.
        effect.AddMissingComponent<ParticleCtrller>().SetMaxTimeUseless();
        
        // src is applied as a world position, while des below is a local position under
        // trs.parent.
        effect.transform.SetParent(trs.parent);
        effect.transform.position = src;
        effect.transform.localScale = Vector3.one;

        // Both tweens wait 0.5 s and then run for duration. The effect shrinks to half size while
        // it moves, so with the default 0.5 the callback fires about 1 s after the call.
        effect.transform.DOScale(Vector3.one * 0.5f, duration).SetDelay(0.5f);
        effect.transform.DOLocalMove(des, duration).SetDelay(0.5f).OnComplete(() => {
            callback?.Invoke();
            effect.GetComponent<ParticleCtrller>().ResetMaxTimeUseful(-1);
        });
    }
    
    public  void PlayHitEffect(Vector3 pos)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("p_Correct");

        if (eff == null)
        {
            return;
        }

        eff.AddMissingComponent<ParticleCtrller>();
        eff.transform.SetParent(this.transform);
        eff.transform.position = pos;
        eff.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// The pool key is "p_eff_" + word. The offset adds 2 on y and -1.5 on z, so pos (0,0,0)
    /// becomes (0,2,-1.5).
    /// </summary>
    public void PlayWordEffect(string word, Vector3 pos)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate("p_eff_" + word);

        if (eff == null)
        {
            return;
        }
        eff.AddMissingComponent<ParticleCtrller>();
        eff.transform.SetParent(this.transform);
        eff.transform.position = pos + Vector3.up * 2f + Vector3.back * 1.5f;
        eff.transform.localScale = Vector3.one;
    }
    /// <summary>
    /// Returns the controller so the caller can keep it. The callback is stored as overCallback.
    /// When the pool is empty it returns null, and here the callback is not invoked.
    /// </summary>
    public ParticleCtrller PlayBingoEffect(Vector3 pos,string name = "p_boom",Action callback = null)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

        if (eff == null)
        {
            return null;
        }

        eff.AddMissingComponent<ParticleCtrller>().overCallback = callback;
        eff.transform.SetParent(this.transform);
        eff.transform.position = pos;
        eff.transform.localScale = Vector3.one;

        return eff.GetComponent<ParticleCtrller>();
    }

    public void PlaySplashEffect(Vector3 pos,string name)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

        if (eff == null)
        {
            return;
        }

        eff.AddMissingComponent<ParticleCtrller>();
        eff.transform.SetParent(this.transform);
        // Only x comes from pos; y is pinned to -7 and z to 0.
        eff.transform.position = new Vector3(pos.x,-7.0f,0.0f);
  
    }    
    
    /// <summary>
    /// The effect is centered on parent and scaled by scale, which is 50 by default.
    /// </summary>
    public void PlayUiEffect(string name,Transform parent,UIElement element,float scale = 50.0f)
    {
        var eff = TMonoSingleton<GameObjectPoolMgr>.S.Allocate(name);

        if (eff == null)
        {
            return;
        }

        // Layer 5 is Unity's built-in UI layer.
        eff.SetAllLayer(5);
        
        eff.AddMissingComponent<ParticleCtrller>();
        eff.transform.SetParent(parent);
        eff.transform.localPosition = Vector3.zero;
        eff.transform.localScale = Vector3.one * scale;

        // The UIEffect ties the particles to element and registers with the UI manager. Its custom
        // sorting puts them on the "UI" sorting layer at order 50.
        var effect = eff.AddMissingComponent<UIEffect>();
        effect.targetUIElement = element;
        effect.RegisterToUIManager();
        effect.useCustomOrderInLayer = true;
        effect.useCustomSortingLayerName = true;
        effect.customSortingLayerName = "UI";
        effect.customOrderInLayer = 50;

        eff.GetComponent<ParticleSystem>().Play();
    }

}

}
