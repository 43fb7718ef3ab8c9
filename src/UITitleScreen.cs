/*
 * Shows the title screen the first time a level starts. The game name is hidden at Start and then
 * fades in over m_FadeInTitleTime seconds while LevelManager plays music. The continue button
 * appears only after the fade has finished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UITitleScreen : UIGroup
{
    [SerializeField] Text m_GameName;
    [SerializeField] float m_FadeInTitleTime = 4.0f;

    [SerializeField] UIGroup m_UIGroup_ContinueButton;

    void Start()
    {
        // A zero-duration fade to alpha 0 hides the name at once, so the later fade rises from
        // invisible.
        m_GameName.CrossFadeAlpha(0f, 0f, false);

        LevelManager.OnPlayerStartingLevelFirstTime += HandleEventPlayerStartingLevelFirstTime;
    }

    void OnDestroy()
    {
        LevelManager.OnPlayerStartingLevelFirstTime -= HandleEventPlayerStartingLevelFirstTime;
    }

    void HandleEventPlayerStartingLevelFirstTime()
    {
        SetActiveState(true);
        // The coroutine is started by its name string, so renaming CR_StartGame breaks this call
        // without a compile error.
        StartCoroutine("CR_StartGame");
    }

    IEnumerator CR_StartGame()
    {
        // Fade in name of game
        m_GameName.CrossFadeAlpha(1f, m_FadeInTitleTime, false);

        LevelManager.instance.PlayMusicForLimitedTime(1, 55f);
        
        // Wait for the title to finish fading in
        yield return new WaitForSeconds(m_FadeInTitleTime);
        
        // Turn on continue button
        m_UIGroup_ContinueButton.SetActiveState(true);
    }


}
