// Stand-in for the Unity engine: the UI's text and button, their event, and the event system's
// test for a pointer over the UI.
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private UnityAction m_Calls;

        public void AddListener(UnityAction call)
        {
            m_Calls += call;
        }

        public void Invoke()
        {
            if (m_Calls != null)
            {
                m_Calls();
            }
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        private float m_AlphaFrom = 1f;
        private float m_AlphaTo = 1f;
        private float m_FadeStart;
        private float m_FadeDuration;

        public string text { get; set; } = string.Empty;

        /// <summary>
        /// The alpha now, part way through the last CrossFadeAlpha.
        /// </summary>
        internal float alpha
        {
            get
            {
                float done = m_FadeDuration > 0f ? (Time.time - m_FadeStart) / m_FadeDuration : 1f;
                return done >= 1f ? m_AlphaTo : m_AlphaFrom + (m_AlphaTo - m_AlphaFrom) * done;
            }
        }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            m_AlphaFrom = this.alpha;
            m_AlphaTo = alpha;
            m_FadeStart = Time.time;
            m_FadeDuration = duration;
        }
    }

    public class Button : Behaviour
    {
        public bool interactable { get; set; } = true;
        public UnityEvent onClick { get; } = new UnityEvent();
    }
}

namespace UnityEngine.EventSystems
{
    public class EventSystem
    {
        public static EventSystem current { get; } = new EventSystem();

        /// <summary>
        /// True while a shown canvas group blocks raycasts, with every group above it.
        /// </summary>
        public bool IsPointerOverGameObject()
        {
            foreach (CanvasGroup group in Object.FindObjectsOfType<CanvasGroup>())
            {
                if (group.gameObject.activeInHierarchy && Player.AllGroupsAbove(group.transform, above => above.alpha > 0f && above.blocksRaycasts))
                {
                    return true;
                }
            }
            return false;
        }
    }
}
