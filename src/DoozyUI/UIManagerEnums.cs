/*
 * SoundType selects all, button or element sounds; ControllerInputMode selects no input, key codes
 * or virtual buttons.
 */
using UnityEngine;
using System;
namespace DoozyUI
{
    #region Enum SoundType

    public enum SoundType
    {
        All,
        UIButtons,
        UIElements
    }

    #endregion

    #region Enum ControllerInputMode

    public enum ControllerInputMode
    {
        None,
        KeyCode,
        VirtualButton
    }

    #endregion
}
