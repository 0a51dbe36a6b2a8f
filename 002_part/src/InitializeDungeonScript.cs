/*
 * Builds the in-game interface when the dungeon scene wakes. Except on iPhone, it loads the
 * interface prefab and a help-screen prefab chosen by platform, and parents the help screen under
 * the interface. It then connects the help buttons to the right panel managers and deactivates the
 * panels that should start hidden. On iPhone nothing is loaded, so ezGUI and helpScreen must
 * already be assigned, because the code after that branch uses them directly.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class InitializeDungeonScript : MonoBehaviour
{
    public GameObject ezGUI;
    public GameObject helpScreen;
    public virtual void Awake()
    {
        RuntimePlatform platform = Application.platform;
        if (platform == RuntimePlatform.IPhonePlayer)
        {
        }
        else
        {
            Debug.Log("Loading Super EZ GUI");
            ezGUI = ((GameObject)(Instantiate(Resources.Load("EZ GUI Super High"))));
            ezGUI.transform.position = new Vector3(((0)), ((0)), ((300)));
            ((ezGUI)).name = "EZ GUI";
            if (Application.platform == RuntimePlatform.Android)
            {
                // Android devices whose model string contains this marker get their own help
                // prefab; other Android devices get the touch version plus GoogleIABEventListener.
                if (SystemInfo.deviceModel.Contains("OUYA"))
                {
                    Debug.Log("Loading Help Screen OUYA");
                    helpScreen = ((GameObject)(Instantiate(Resources.Load("Help Screen OUYA"))));
                }
                else
                {
                    Debug.Log("Loading Help Screen Touch High");
                    helpScreen = ((GameObject)(Instantiate(Resources.Load("Help Screen Touch High"))));
                    Instantiate(Resources.Load("GoogleIABEventListener"));
                }
            }
            else
            {
                Debug.Log("Loading Help Screen PC");
                helpScreen = ((GameObject)(Instantiate(Resources.Load("Help Screen PC"))));
            }
            helpScreen.transform.position = new Vector3(((0)), ((0)), ((320)));
            // Parenting and renaming come before the lookups below, which reach the help panels
            // through "Help Panel Manager/..." paths under ezGUI.
            helpScreen.transform.parent = ezGUI.transform;
            ((helpScreen)).name = "Help Panel Manager";
            PlayerPrefsScript.ezGUIType = EZGuiTypes.High;
        }
        Transform targetTransform = null;
        // The pause panel's help button is pointed at the help screen's panel manager.
        UIPanelManager helpMenu = ((helpScreen.GetComponent(typeof(UIPanelManager)) as UIPanelManager));
        targetTransform = ezGUI.transform.Find("MainMenu/Pause Panel/HelpButton");
        UIBtnChangePanel helpButton = ((targetTransform.GetComponent(typeof(UIBtnChangePanel)) as UIBtnChangePanel));
        helpButton.panelManager = helpMenu;
        targetTransform = ezGUI.transform.Find("UIInputHandler");
        DungeonInput dungeonInput = ((targetTransform.GetComponent(typeof(DungeonInput)) as DungeonInput));
        targetTransform = ezGUI.transform.Find("MainMenu");
        UIPanelManager mainMenu = ((targetTransform.GetComponent(typeof(UIPanelManager)) as UIPanelManager));
        // GetComponentsInChildren without includeInactive finds only active objects, so this runs
        // before the help screens are deactivated below.
        Component[] buttonList = helpScreen.GetComponentsInChildren(typeof(UIBtnChangePanel));
        foreach (Component entry in buttonList)
        {
            helpButton = ((UIBtnChangePanel)(entry));
            // Only buttons without a manager are redirected, sending them back to the main menu
            // with DungeonInput as the script to invoke.
            if (helpButton.panelManager == null)
            {
                helpButton.scriptWithMethodToInvoke = dungeonInput;
                helpButton.panelManager = mainMenu;
            }
        }
        Debug.Log("Initialize EZ GUI - Disabling transform");
        targetTransform = ezGUI.transform.Find("CharacterCardMenu");
        // Each Find result is used without a check, so a missing path would throw here.
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Conversation Panel Manager/Conversation");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Confirm End Turn Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Event Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/LootPopup");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Notification Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/ParchmentPopup");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Potion No Drink Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Potion Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/Pulldown Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Game Panel Manager/YourTurn Panel");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/Help Buttons");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen1");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen2");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen3");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen4");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen5");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen6");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen7");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Help Panel Manager/HelpScreen8");
        // HelpScreen8 alone is checked, because not every help prefab has it.
        if (targetTransform) targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("HUD/Control Bar/Attack");
        // The Attack and Stats buttons and both sphere panels start hidden as well.
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("HUD/Control Bar/Stats");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Sphere GUI Manager/Ability GUI");
        targetTransform.gameObject.SetActive(false);
        targetTransform = ezGUI.transform.Find("Sphere GUI Manager/Player GUI");
        targetTransform.gameObject.SetActive(false);
    }
}
