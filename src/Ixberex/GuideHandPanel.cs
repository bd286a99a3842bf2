using UnityEngine;

namespace Ixberex
{
    /// <summary>
    /// The guide's hand, placed on the target a guide step points at (args[0], a Transform).
    /// </summary>
    public class GuideHandPanel : AbstractPanel
    {
        [SerializeField] private Transform m_Hand;

        protected override void OnPanelOpen(params object[] args)
        {
            base.OnPanelOpen(args);
            m_Hand.position = ((Transform)args[0]).position;
        }
    }
}
