using System;
using EZCameraShake;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    /// <summary>
    /// The start: the component the engine starts. Loads the tables, registers the panels, builds what the scene holds
    /// (the camera rig), sets the share slogan and hands over to GameplayMgr.
    /// </summary>
    public class GameEntry : MonoBehaviour
    {
        private void Start()
        {
            TableLoader.Load(TMonoSingleton<CreditMgr>.S.CombineMetaData(TDTableConfig.gameMetaData));
            TMonoSingleton<CreditMgr>.S.OnTableLoaded();
            Log.i("Tables loaded");

            foreach (UIID id in Enum.GetValues(typeof(UIID)))
            {
                UIDataTable.AddPanelData(id, null, "UI/Panels/" + id, true);
            }
            UIDataTable.AddPanelData(EngineUI.MaskPanel, null, "UI/Panels/MaskPanel", true);
            TMonoSingleton<CreditMgr>.S.RegisterPanels();
            // The tips' pools: a pooled TipsBack hears the back key before GameplayMgr offers to quit.
            TSingleton<TipsMgr>.S.InitTipsPool();

            GameObject rig = new GameObject("GameCamMgr");
            GameObject cam = new GameObject("Camera");
            cam.transform.SetParent(rig.transform);
            cam.AddComponent<Camera>();
            cam.AddComponent<CameraShaker>();
            rig.AddComponent<GameCamMgr>();

            TMonoSingleton<CreditMgr>.S.SetShareSlogan(TDLanguageTable.Get("share_title"), TDLanguageTable.Get("share_desc"),
                "https://ad.toutiao.com/advertiser_package/dl/YOUR_PACKAGE_ID");
            TMonoSingleton<UIMgr>.S.OpenTopPanel(UIID.SplashPanel);
            TMonoSingleton<GameplayMgr>.S.InitGameplay();
        }

        private void Update()
        {
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                TMonoSingleton<UIMgr>.S.OnBackKeyDown();
            }
        }

        private void OnApplicationPause(bool pause)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationPauseChange, pause);
        }

        private void OnApplicationFocus(bool focus)
        {
            TSingleton<EventSystem>.S.Send(EngineEventID.OnApplicationFocusChange, focus);
        }
    }
}
