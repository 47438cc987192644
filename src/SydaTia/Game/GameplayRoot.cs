/*
 * A MonoBehaviour with only a private m_IsGame flag, false by default, and no behavior.
 */
using Ixberex;
using SydaTia.Game;
using UnityEngine;

namespace SydaTia.Game
{

public class GameplayRoot : MonoBehaviour {

    bool m_IsGame = false;

    
}

}
