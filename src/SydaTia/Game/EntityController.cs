/*
 * Abstract event object whose Awake runs base setup, then the subclass's Init.
 */
using Ixberex;
using UnityEngine;

namespace SydaTia.Game
{
    public abstract class EntityController : EventObj
    {
        protected abstract void Init();

        protected override void Awake()
        {
            base.Awake();

            Init();
        }
    }
}
