using System;
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public static class GameExtensions
    {
        // Shows a rewarded ad; the callback gets the click flag once the ad was shown and rewarded.
        public static void PlayAd(string tag, Action<bool> callback, string placementID)
        {
            AdDisplayer.Builder().SetPlacementID(placementID).SetOnAdShowResultCallback((isShow, isReward, isClick, rewardID) =>
            {
                if (isShow && isReward)
                {
                    callback(isClick);
                }
            }).SetForceShow(true).Show(tag);
        }

        // Moves target under the pointer (in the UI camera's world) plus the local offset.
        public static Vector3 ScreenPosition2UIPosition(Camera worldCamera, Camera uiCamera, Vector3 screenPos, Transform target, Vector3 offset)
        {
            target.position = uiCamera.ScreenToWorldPoint(screenPos);
            target.localPosition += offset;
            return target.position;
        }
    }
}
