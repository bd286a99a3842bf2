/*
 * A wine item that crosses its board and goes back to the pool exactly as BoardObj does, with no
 * behaviour of its own.
 */
using DG.Tweening;
using Ixberex;
using UnityEngine;
using UnityEngine.UI;

namespace SydaTia.Game
{
    public class WineObj : BoardObj
    {        
       
    }
}
