/*
 * A MonoBehaviour whose constructor, Start and Update all do nothing.
 */
using UnityEngine;

public class ItemController : MonoBehaviour
{
    public ItemController()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
