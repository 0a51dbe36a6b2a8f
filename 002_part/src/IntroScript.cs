/*
 * Runs the main-menu intro: it sets the music volume from saved preferences, then plays either the
 * splash sequence or a return to the pause panel.
 */
using System;
using UnityEngine;
using UnityScript.Lang;
using Boo.Lang;
using Boo.Lang.Runtime;

[Serializable]
public class IntroScript : MonoBehaviour
{
    private PlayerPrefsScript playerPrefsScript;
    public Camera theCamera;
    public GameObject zenviZoScreen;
    public GameObject JalroniaGamesScreen;
    public GameObject titleScreen;
    public AudioSource BGMusic;
    public virtual void Start()
    {
        BGMusic.volume = PlayerPrefsScript.musicVol;
        LoadIntro();
    }

    public virtual void LoadIntro()
    {
        if (MainMenuDriver.bLoadingFromInGame == false)
        {
            // On a fresh launch the camera bob is queued, and three screens fade in and out in
            // sequence.
            theCamera.animation.PlayQueued("Camera_MainMenu_Bob", QueueMode.CompleteOthers);
            // Each fade takes 1 second. The first screen comes in at 2 s and goes at 8 s, the
            // second at 9.5 s and 15 s, and the title appears at 19.5 s.
            iTween.FadeFrom(JalroniaGamesScreen, (new Hash() { { "alpha", 0 }, { "time", 1f }, { "delay", 2 } }));
            iTween.FadeTo(JalroniaGamesScreen, (new Hash() { { "alpha", 0 }, { "time", 1f }, { "delay", 8 } }));
            iTween.FadeFrom(zenviZoScreen, (new Hash() { { "alpha", 0 }, { "time", 1f }, { "delay", 9.5f } }));
            iTween.FadeTo(zenviZoScreen, (new Hash() { { "alpha", 0 }, { "time", 1f }, { "delay", 15 } }));
            iTween.FadeFrom(titleScreen, (new Hash() { { "alpha", 0 }, { "time", 1f }, { "delay", 19.5f } }));
        }
        else
        {
            // When coming back from a game, the bob starts at once and the existing interface
            // brings in its Pause Panel.
            theCamera.animation.Play("Camera_MainMenu_Bob");
            GameObject ezGUI = GameObject.Find("EZ GUI");
            if (ezGUI)
            {
                // Gamepad hover is cleared before the panel change and reset after it.
                if (UIGamepadManager.Exists()) UIGamepadManager.instance.ClearHover();
                Transform mainMenu = ezGUI.transform.Find("MainMenu");
                UIPanelManager panelManager = ((mainMenu.GetComponent(typeof(UIPanelManager)) as UIPanelManager));
                panelManager.BringIn("Pause Panel");
                if (UIGamepadManager.Exists()) StartCoroutine_Auto(UIGamepadManager.instance.ResetHover(true));
            }
        }
    }

    public virtual void Update()
    {
    }
}
