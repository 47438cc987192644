/*
 * Exposes an OK button for guide text, and OnShow has an empty body.
 */
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class GuideWordItem : MonoBehaviour
    {
        public Button buttonOk;

        public void OnShow()
        {

        }
    }
}
