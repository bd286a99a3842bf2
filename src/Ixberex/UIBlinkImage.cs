using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    /// <summary>
    /// Makes the Image on the same object blink while enabled: its alpha follows a cycle whose
    /// position (the offset) advances with time. ResetOffset starts the cycle over at full alpha.
    /// </summary>
    public class UIBlinkImage : MonoBehaviour
    {
        [SerializeField] private float m_Duration = 1f;
        [SerializeField] private float m_MinAlpha = 0.3f;

        private Image m_Image;
        private float m_Offset;

        public void ResetOffset()
        {
            m_Offset = 0;
            SetAlpha(1f);
        }

        private void Awake()
        {
            m_Image = GetComponent<Image>();
        }

        private void OnDisable()
        {
            SetAlpha(1f);
        }

        private void Update()
        {
            m_Offset = (m_Offset + Time.deltaTime / m_Duration) % 1f;
            // Full alpha at offset 0, lowest at 0.5, full again at 1.
            float t = Mathf.Abs(m_Offset * 2f - 1f);
            SetAlpha(m_MinAlpha + (1f - m_MinAlpha) * t);
        }

        private void SetAlpha(float alpha)
        {
            if (m_Image == null)
            {
                return;
            }
            Color color = m_Image.color;
            color.a = alpha;
            m_Image.color = color;
        }
    }
}
