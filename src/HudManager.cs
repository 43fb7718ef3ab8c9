/*
 * Keeps the single HUD instance and writes the days left, the gold and the latest gold change into
 * its texts. Any later HudManager destroys its own GameObject in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

// place in scene on the HUD (one in scene). Shows the days and gold left
public class HudManager : MonoBehaviour
{
    [SerializeField]
    private Text m_Text_DaysLeft;

    [SerializeField]
    private Text m_Text_Gold;

    [SerializeField]
    private Text m_Text_GoldChange;

    private static HudManager _instance = null;

    public static HudManager instance { get { return _instance; } }

    private void Awake()
    {
        if (_instance == null)
        {
            _instance = this;
        }
        else if (_instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    public void UpdateTotalDaysLeft(int days)
    {
        m_Text_DaysLeft.text = "Days left: " + days;
    }

    // A change of 0 shows nothing
    public void UpdateGoldLeft(int gold, int change)
    {
        m_Text_Gold.text = "Gold: " + gold;

        // For example, a change of 20 shows "+20". A change of -150 shows "-150", because ToString
        // already includes the minus sign.
        if (change > 0)
        {
            m_Text_GoldChange.text = "+" + change;
        }
        else if (change < 0)
        {
            m_Text_GoldChange.text = change.ToString();
        }
        else
        {
            m_Text_GoldChange.text = string.Empty;
        }
    }
}
