    /*
     * ShopData derives from DataDirtyHandler and adds no fields or behaviour of its own.
     */
    using UnityEngine;
    using DG.Tweening;
    using SydaTia.Game;
    using Ixberex;

    public class ShopData : DataDirtyHandler
    {
        public ShopData()
        {

        }
    }
