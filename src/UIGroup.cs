/*
 * Shows or hides a UI group through its CanvasGroup by setting alpha, interactable and raycast
 * blocking together. It keeps m_GroupActive in step so that ToggleActiveState can flip the state,
 * and subclasses can extend SetActiveState.
 */
using UnityEngine;

[RequireComponent(typeof(CanvasGroup))]
public class UIGroup : MonoBehaviour
{
    //---------
    // CASHED COMPONENTS
    //---------

    private CanvasGroup m_CanvasGroup;

    //---------
    // VARIABLES
    //---------

    public bool m_GroupActive { get; private set; }

    [SerializeField]
    private bool m_ActiveOnStartup;

    [SerializeField]
    private bool m_BlocksRayCastsWhenActive = true;

    //----------
    // UNITY METHODS
    //----------

    protected virtual void Awake()
    {
        m_CanvasGroup = GetComponent<CanvasGroup>();

        // Going through SetActiveState, rather than setting the fields directly, means a subclass
        // override also runs for the startup state.
        if(m_ActiveOnStartup)
        {
            SetActiveState(true);
        }
        else
        {
            SetActiveState(false);
        }
    }

    //---------
    // METHODS
    //---------

    public virtual void SetActiveState(bool switchOn)
    {
        if (switchOn == true)
        {
            m_CanvasGroup.alpha = 1;
            m_CanvasGroup.interactable = true;
            // Lets a visible group that should not catch clicks stay transparent to raycasts; a
            // hidden group never blocks them.
            m_CanvasGroup.blocksRaycasts = m_BlocksRayCastsWhenActive;
            m_GroupActive = true;
        }
        else
        {
            m_CanvasGroup.alpha = 0;
            m_CanvasGroup.interactable = false;
            m_CanvasGroup.blocksRaycasts = false;
            m_GroupActive = false;
        }
    }

    public virtual void ToggleActiveState()
    {
        if(m_GroupActive)
        {
            SetActiveState(false);
        }
        else
        {
            SetActiveState(true);
        }
    }

}
