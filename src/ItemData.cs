/*
 * A plain data holder that carries only a field type number.
 */
using UnityEngine;

public class ItemData
{
    public int fieldType;
}
