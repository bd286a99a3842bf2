/*
 * Empty view behaviour whose RequireComponent ties it to an EntityController.
 */
using UnityEngine;

namespace SydaTia.Game
{
    [RequireComponent(typeof(EntityController))]
    public class EntityView : MonoBehaviour 
    {

	}
}
