/*
 * Base tile view: FieldScrollView calls SetItem on it, but SetItem and LoadContent are empty hooks
 * here.
 */
using Game.SaveData;
using SydaTia.Game;
using UnityEngine;
using UnityEngine.UI;

public class ItemView : MonoBehaviour
{
    public VerticalLayout verticalLayout;

    public virtual void SetItem(int id)
    {
    }

    protected virtual void LoadContent(int id)
    {

    }
}
