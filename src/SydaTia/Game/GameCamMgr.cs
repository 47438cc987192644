/*
 * Runs the gameplay camera rig. OnSingletonInit caches its starting pose, child Camera and
 * CameraShaker. Following happens in LateUpdate, only when a target is set and
 * SetFollowState(true) was called. Continuous shaking reuses one stored CameraShakeInstance that
 * fades in and out, while ShakeExtraOnce fires a separate one-off shake. SmoothCam zooms relative
 * to the orthographic size captured at init.
 */
using UnityEngine;
using Ixberex;
using EZCameraShake;
using DG.Tweening;
using FastMobilePostProcessing;

namespace SydaTia.Game
{
    
public class GameCamMgr : TMonoSingleton<GameCamMgr>
{
    [SerializeField] private Vector3 m_Offset = new Vector3(0f, 0.5f, -2f);									//相机偏移位置
    [SerializeField] private float m_SmoothSpeed = 100;
    [SerializeField] private Vector3 m_ShakeCamParams = new Vector3(2,15,0.1f);
    [SerializeField] private Transform m_TrsCamTarget;
    [SerializeField] private FastMobileBloomDOF m_FastPostCamEff;

    private bool m_OpenFollow = false;

    private float m_HeightRatio = 1.0f;
    private float m_WidthRatio = 1.0f;
    
    private Vector3 m_TopDistance = new Vector3(0, 0.687f, 0);
    private Vector3 m_BottomDistance = new Vector3(0, 1.38f, 0);


    private Camera m_Cam;
    private CameraShaker m_Shaker;
    private CameraShakeInstance m_ShakeInstance;
    private Vector3 m_OriginPos;
    private Vector3 m_OriginRotate;
    private float m_BaseSize;
    private float m_ScreenHeight;
    private float m_ScreenWidth;

    public float ScreenHeight => m_ScreenHeight;
    public float ScreenWidth => m_ScreenWidth;

    public Camera gameplayCamera
    {
        get { return m_Cam; }
    }

    public Vector3 camPosition
    {
        get { return transform.position; }
        set { transform.position = value; }
    }

    public override void OnSingletonInit()
    {
        m_OriginPos = transform.position;
        m_OriginRotate = transform.eulerAngles;
        m_Cam = GetComponentInChildren<Camera>();
        m_Shaker = GetComponentInChildren<CameraShaker>();
        m_BaseSize = m_Cam.orthographicSize;
        Log.i("InitCameraMgr");
        
        if (m_FastPostCamEff == null)
        {
            m_FastPostCamEff = GetComponentInChildren<FastMobileBloomDOF>();
        }
    }

    public void CheckDeviceAspect()
    {
        Log.e("hahaha");
        var standAspect = 0.238340770648342f;
        // Orthographic size becomes the screen's height/width ratio divided by standAspect.
        // Example: 1920x1080 gives 1.778 / 0.2383 ≈ 7.46. m_BaseSize is not updated, so SmoothCam
        // still scales from the init size.
        gameplayCamera.orthographicSize = ((float) Screen.height / (float) Screen.width) / standAspect;
    }

    public void ResetCam()
    {
        transform.position = m_OriginPos;
        transform.eulerAngles = m_OriginRotate;
    }

    public void SetFollowState(bool state)
    {
        m_OpenFollow = state;
    }
    
    void LateUpdate () 
	{
		// The target's y is dropped to 0 before the offset is added. The lerp factor is
		// m_SmoothSpeed * deltaTime. With the default 100 at 60 fps this is about 1.67, and
		// Vector3.Lerp clamps it to 1, so the camera lands on the goal each frame.
		if (m_TrsCamTarget != null && m_OpenFollow)
		{
			transform.position =
				Vector3.Lerp(transform.position, new Vector3( m_TrsCamTarget.position.x, 0, m_TrsCamTarget.position.z) + m_Offset,
					m_SmoothSpeed * Time.deltaTime);//使用线性插值实现相机的跟踪
		}
	}

    public void SetTargeter(Transform target)
    {
        m_TrsCamTarget = target;
    }

    /// <summary>
    /// Marks the stored shake for deletion once inactive and drops the reference, so the next
    /// StartShakeCam creates a fresh instance.
    /// </summary>
    protected void CleanCam()
    {
        m_ShakeInstance.DeleteOnInactive = true;
        m_ShakeInstance = null;
    }
    
    public void AddCamTarget(Transform trsTarget)
    {
        m_TrsCamTarget = trsTarget;
    }
    
    /// <summary>
    /// The first call creates the instance with DeleteOnInactive off, so it survives fading out.
    /// Later calls re-tune magnitude and roughness and fade that same instance back in.
    /// </summary>
    public void StartShakeCam(float magn = 0.1f,float rough = 5f,float fadeInTime = 0.2f)
    {
        if (m_ShakeInstance == null)
        {
            m_ShakeInstance = CameraShaker.Instance.StartShake(magn, rough, fadeInTime);
            m_ShakeInstance.DeleteOnInactive = false;
        }
        else
        {
            m_ShakeInstance.ScaleMagnitude = magn;
            m_ShakeInstance.ScaleRoughness = rough;
            m_ShakeInstance.StartFadeIn(fadeInTime);
        }
    }
    
    /// <summary>
    /// Only fades the shake out; the instance is kept for the next StartShakeCam.
    /// </summary>
    public void StopShakeCam(float fadeOutTime = 0.2f)
    {
        if (m_ShakeInstance != null)
        {
            m_ShakeInstance.StartFadeOut(fadeOutTime);
        }
    }

    /// <summary>
    /// Zoom is relative to the init size. Example: base 5 with sizeRate 1.2 tweens to 6, and
    /// sizeRate 1 returns to 5.
    /// </summary>
    public void SmoothCam(float sizeRate, float duration = 0.3f)
    {
        if (m_Cam != null)
        {
            m_Cam.DOOrthoSize(m_BaseSize * sizeRate, duration);
        }
    }

    /// <summary>
    /// 额外震动一次
    /// </summary>
    /// <param name="magn"></param>
    /// <param name="rough"></param>
    /// <param name="fadeTime"></param>
    public void ShakeExtraOnce(float magn = 0.1f,float rough = 5f,float fadeTime = 0.2f)
    {
        // Fade-in and fade-out both use fadeTime. The shaker's default position and rotation
        // influence are copied onto the one-off shake.
        var instance = CameraShaker.Instance.ShakeOnce(magn, rough, fadeTime, fadeTime);
        instance.PositionInfluence = m_Shaker.DefaultPosInfluence;
        instance.RotationInfluence = m_Shaker.DefaultRotInfluence;
    }
}

}
