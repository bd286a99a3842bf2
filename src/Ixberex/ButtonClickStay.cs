using System;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Runs clickAction when the Button on the same object is clicked while it is interactable.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonClickStay : MonoBehaviour
    {
        public Action clickAction;

        private Button m_Button;

        private void Awake()
        {
            m_Button = GetComponent<Button>();
            m_Button.onClick.AddListener(OnClick);
        }

        private void OnClick()
        {
            if (!m_Button.interactable)
            {
                return;
            }
            if (clickAction != null)
            {
                clickAction();
            }
        }
    }
}
