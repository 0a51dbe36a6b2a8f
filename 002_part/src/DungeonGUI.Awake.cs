/*
 * Caches references to the scene's UI objects once at startup, so the rest of DungeonGUI can
 * update them without searching the hierarchy again. Awake takes the DungeonMaster and
 * EventSequenceController from its own GameObject. It then walks the EZ GUI hierarchy by child
 * name or slash path and stores transforms and their SpriteText, UIButton, UIPanel, UIScrollList
 * and PackedSprite components in fields. It also derives the left and right edges of the UI
 * camera's view from the screen aspect ratio. Finally it moves the skip button, combat messages,
 * player background and ability background to those edges.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;
public partial class DungeonGUI : MonoBehaviour
{
/// <summary>
/// Unity calls Awake when the component loads, before any Start, so every field assigned here is in
/// place before later callbacks of this class. Statement order matters wherever a lookup reuses an
/// earlier result, such as tempT or the screen side values.
/// </summary>
public virtual void Awake()
{
gDM = GetComponent(typeof(DungeonMaster)) as DungeonMaster;
gEvtController = GetComponent(typeof(EventSequenceController)) as EventSequenceController;
// Both display flags start false, whatever the scene's initial state.
gMainHUDVisible = false;
bTargetBoxOnScreen = false;
// GameObject.Find matches by name among active objects only, and the implicit bool test on a Unity
// object leaves gInventory unset when nothing is found.
GameObject invTest = GameObject.Find("Inventory");
if (invTest)
gInventory = invTest.GetComponent(typeof(DungeonInventory)) as DungeonInventory;
GameObject helpingHands = GameObject.Find("Help GUI");
if (helpingHands)
{
// Both helper children are looked up only under the Help GUI object, so the fields stay unassigned
// when that object is absent.
gHelpingHandRotate = helpingHands.transform.Find("Help Rotate Touch");
gHelpingMouseRotate = helpingHands.transform.Find("Help Rotate Mouse");
}
ezGUI = GameObject.Find("EZ GUI");
if (ezGUI)
{
Transform UICameraT = ezGUI.transform.Find("UICamera");
UICamera = UICameraT.GetComponent(typeof(Camera)) as Camera;
// Multiplying by 1f first makes the division floating point, so the fraction is kept; for example,
// 1024 / 768 gives 1.333 rather than 1.
screenRatio = 1f * Screen.width / Screen.height;
// For an orthographic camera, orthographicSize is half the view height in world units, so
// multiplying it by the aspect ratio gives half the view width. Example: at 1024x768 with a size
// of 384, screenMultiplier is 384 * 1.333 = 512.
screenMultiplier = UICamera.orthographicSize * screenRatio;
// The side values sit 10 units inside each edge of the view, so the example above gives -502 and
// 502.
screenLSide = -screenMultiplier + 10f;
screenRSide = screenMultiplier - 10f;
gMainHUD = ezGUI.transform.Find("HUD");
gCharacterMenu = ezGUI.transform.Find("CharacterCardMenu");
gLootPopup = ezGUI.transform.Find("Game Panel Manager/LootPopup");
Transform tempT = null;
tempT = gMainHUD.Find("SkipButton");
gSkipButton = tempT.GetComponent(typeof(UIButton)) as UIButton;
// The skip button goes a further 10 units in from the right side value, to x = 492 in the example.
// Vector3 is a struct, so the position is copied, edited and written back.
float anX = screenRSide - 10;
Vector3 newPos = gSkipButton.transform.position;
newPos.x = anX;
gSkipButton.transform.position = newPos;
SetSkipButton(false);
tempT = ezGUI.transform.Find("PointerGlove");
gPointerGlove = tempT.GetComponent(typeof(PackedSprite)) as PackedSprite;
// The pointer glove sprite is hidden as soon as it is found.
gPointerGlove.Hide(true);
tempT = ezGUI.transform.Find("MainMenu");
gPauseMenu = tempT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
Transform gPMT = ezGUI.transform.Find("Game Panel Manager");
gGamePanelManager = gPMT.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
Transform PullDownPanelT = gPMT.transform.Find("Pulldown Panel");
gPullDownPanel = PullDownPanelT.GetComponent(typeof(UIPanel)) as UIPanel;
// tempT still holds the MainMenu transform assigned just above, so the Level Complete Panel is
// searched under MainMenu, not under the Game Panel Manager.
Transform lcpt = tempT.Find("Level Complete Panel");
gLevelCompletePanel = lcpt.GetComponent(typeof(UIPanel)) as UIPanel;
// Each result stat on this panel is a pair of texts named ...Fill and ...Label, both looked up
// directly under the panel.
Transform subTempT = lcpt.Find("Label1");
gLCPHeader = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageDealtFill");
gLCPDamageDealt = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageDealtLabel");
gLCPDamageDealtLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageTakenFill");
gLCPDamageTaken = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageTakenLabel");
gLCPDamageTakenLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageHealedFill");
gLCPDamageHealed = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("DamageHealedLabel");
gLCPDamageHealedLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("XPEarnedFill");
gLCPXPEarned = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("XPEarnedLabel");
gLCPXPEarnedLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("GoldAccruedFill");
gLCPGoldAccrued = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("GoldAccruedLabel");
gLCPGoldAccruedLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("SecretsFill");
gLCPSecrets = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
subTempT = lcpt.Find("SecretsLabel");
gLCPSecretsLabel = subTempT.GetComponent(typeof(SpriteText)) as SpriteText;
gConvoPanelTransform = ezGUI.transform.Find("Conversation Panel Manager");
gConvoPanelManager = gConvoPanelTransform.GetComponent(typeof(UIPanelManager)) as UIPanelManager;
gEventPanelTransform = ezGUI.transform.Find("Game Panel Manager/Event Panel");
gEventPanel = gEventPanelTransform.GetComponent(typeof(UIPanel)) as UIPanel;
Transform subTran = gEventPanelTransform.Find("Next Event Button");
gNextEventButton = (UIBtnChangePanel)subTran.GetComponent(typeof(UIBtnChangePanel));
// A width of screenMultiplier * 2 is the full view width (1024 in the example), so the button
// spans the screen at any aspect ratio.
gNextEventButton.width = screenMultiplier * 2;
gYourTurnTransform = ezGUI.transform.Find("Game Panel Manager/YourTurn Panel");
gYourTurnPanel = gYourTurnTransform.GetComponent(typeof(UIPanel)) as UIPanel;
subTran = gYourTurnTransform.Find("Back Button");
// The YourTurn back button is widened the same way, to the full view width.
UIBtnChangePanel btccp = (UIBtnChangePanel)subTran.GetComponent(typeof(UIBtnChangePanel));
btccp.width = screenMultiplier * 2;
// The saving sprite is kept as a GameObject and deactivated at once.
gSavingGameSprite = ezGUI.transform.Find("Game Panel Manager/SavingGame Sprite").gameObject;
gSavingGameSprite.SetActive(false);
gPotionPanelTransform = ezGUI.transform.Find("Game Panel Manager/Potion Panel");
gPotionPanel = gPotionPanelTransform.GetComponent(typeof(UIPanel)) as UIPanel;
tempT = ezGUI.transform.Find("Game Panel Manager/Potion Panel/EffectText");
gPotionPanel_EffectText = tempT.GetComponent(typeof(SpriteText)) as SpriteText;
tempT = ezGUI.transform.Find("Game Panel Manager/Potion Panel/DurationText");
gPotionPanel_DurationText = tempT.GetComponent(typeof(SpriteText)) as SpriteText;
tempT = ezGUI.transform.Find("Game Panel Manager/Potion Panel/CurrentStatusText");
gPotionPanel_CurrentText = tempT.GetComponent(typeof(SpriteText)) as SpriteText;
tempT = ezGUI.transform.Find("Game Panel Manager/Potion Panel/CurrentStatusLabel");
gPotionPanel_CurrentLabel = tempT.GetComponent(typeof(SpriteText)) as SpriteText;
gNotificationTransform = ezGUI.transform.Find("Game Panel Manager/Notification Panel");
gNotification = gNotificationTransform.GetComponent(typeof(UIPanel)) as UIPanel;
gParchmentBG = ezGUI.transform.Find("Game Panel Manager/ParchmentPopup");
subTran = gParchmentBG.Find("LoreText");
gParchmentText = subTran.GetComponent(typeof(SpriteText)) as SpriteText;
gParchmentLeft = gParchmentBG.Find("LeftArrow");
gParchmentRight = gParchmentBG.Find("RightArrow");
gSphereAbilityDescriptionPanelTransform = ezGUI.transform.Find("Sphere GUI Manager/Ability GUI");
gSphereAbilityDescriptionPanel = gSphereAbilityDescriptionPanelTransform.GetComponent(typeof(UIPanel)) as UIPanel;
// The Title and Description texts are read only when the panel component exists; each child is
// checked on its own.
if (gSphereAbilityDescriptionPanel)
{
Transform tTemp = gSphereAbilityDescriptionPanelTransform.Find("Title");
if (tTemp)
gSphereAbilityDescriptionTitle = tTemp.GetComponent(typeof(SpriteText)) as SpriteText;
tTemp = gSphereAbilityDescriptionPanelTransform.Find("Description");
if (tTemp)
gSphereAbilityDescriptionText = tTemp.GetComponent(typeof(SpriteText)) as SpriteText;
}
// The player description panel follows the same pattern as the ability panel above.
gSpherePlayerDescriptionPanelTransform = ezGUI.transform.Find("Sphere GUI Manager/Player GUI");
gSpherePlayerDescriptionPanel = gSpherePlayerDescriptionPanelTransform.GetComponent(typeof(UIPanel)) as UIPanel;
if (gSpherePlayerDescriptionPanel)
{
Transform tTemp = gSpherePlayerDescriptionPanelTransform.Find("Title");
if (tTemp)
gSpherePlayerDescriptionTitle = tTemp.GetComponent(typeof(SpriteText)) as SpriteText;
tTemp = gSpherePlayerDescriptionPanelTransform.Find("Description");
if (tTemp)
gSpherePlayerDescriptionText = tTemp.GetComponent(typeof(SpriteText)) as SpriteText;
}
if (gCharacterMenu)
{
Transform cmbt = gCharacterMenu.Find("Background");
if (cmbt)
{
Transform PortraitT = cmbt.Find("Portrait");
if (PortraitT)
{
// Four named portrait children fill slots 0 to 3, so gFullPortraits needs at least four entries; a
// child that is not found stores null in its slot.
gFullPortraits[0] = PortraitT.Find("Egon_Portrait");
gFullPortraits[1] = PortraitT.Find("Ray_Portrait");
gFullPortraits[2] = PortraitT.Find("Peter_Portrait");
gFullPortraits[3] = PortraitT.Find("Winston_Portrait");
}
gCardName = cmbt.Find("PlayerName").GetComponent(typeof(SpriteText)) as SpriteText;
Transform cardTabsT = cmbt.Find("CardTabs");
if (cardTabsT)
{
Transform tabButtonsT = cardTabsT.Find("TabButtons");
Transform tT = null;
// Tab i pairs the child Tab_i with the button TabButton_i, so gTabs, gCardScroll, gCardWeapon,
// gCardArmor and gTabButtons each need at least gNumTabs entries.
for (int i = 0; i < gNumTabs; i++)
{
gTabs[i] = cardTabsT.Find("Tab_" + i);
if (gTabs[i])
{
tT = gTabs[i].Find("InventoryList");
if (tT)
gCardScroll[i] = tT.GetComponent(typeof(UIScrollList)) as UIScrollList;
gCardWeapon[i] = gTabs[i].Find("EquippedWeapon");
gCardArmor[i] = gTabs[i].Find("EquippedArmor");
// Only the first tab is searched for the Stats block, so the card stat labels come from tab 0
// alone.
if (i == 0)
{
Transform CardStatsName = gTabs[i].Find("Stats");
if (CardStatsName)
{
Transform ts = CardStatsName.Find("Level_FillLabel");
if (ts)
gCardLevelLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("XP_FillLabel");
if (ts)
gCardXPLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("HP_FillLabel");
if (ts)
gCardHPLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("Move_FillLabel");
if (ts)
gCardMoveLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("Strength_FillLabel");
if (ts)
gCardStrengthLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("Strength_Label");
if (ts)
gCardStrengthNameLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
ts = CardStatsName.Find("Defense_FillLabel");
if (ts)
gCardDefenseLabel = ts.GetComponent(typeof(SpriteText)) as SpriteText;
}
}
}
// This check sits outside the gTabs[i] test, so a tab button is still wired when its Tab_i child
// is missing.
if (tabButtonsT)
{
Transform ttT = tabButtonsT.Find("TabButton_" + i);
if (ttT)
{
gTabButtons[i] = ttT.GetComponent(typeof(UIButton)) as UIButton;
if (gTabButtons[i])
gTabButtons[i].AddValueChangedDelegate(ClickCardTab);
}
}
}
}
}
}
if (gLootPopup)
{
Transform LootPopT = null;
// The loot list and slider are optional; each field is set only when its child exists.
LootPopT = gLootPopup.Find("LootList");
if (LootPopT)
gLootScroll = LootPopT.GetComponent(typeof(UIScrollList)) as UIScrollList;
LootPopT = gLootPopup.Find("LootSlider");
if (LootPopT)
gLootSlider = LootPopT.GetComponent(typeof(UISlider)) as UISlider;
}
if (gMainHUD)
{
Transform mhTemp = null;
gControlBarTransform = gMainHUD.transform.Find("Control Bar");
gCombatMessages = gControlBarTransform.Find("MessageText");
if (gCombatMessages)
{
// The top line is stored on its own; the numbered lines Text_0 to Text_(gNumCombatStrings - 1) go
// into gCombatElements by index.
mhTemp = gCombatMessages.Find("Text_Top");
gCombatElementTop = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
for (int i = 0; i < gNumCombatStrings; i++)
{
mhTemp = gCombatMessages.Find("Text_" + i);
if (mhTemp)
gCombatElements[i] = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
}
}
mhTemp = gMainHUD.Find("PauseButton");
if (mhTemp)
gPauseButton = mhTemp.GetComponent(typeof(UIActionBtn)) as UIActionBtn;
mhTemp = gMainHUD.Find("InvButton");
if (mhTemp)
gInvButton = mhTemp.GetComponent(typeof(UIActionBtn)) as UIActionBtn;
mhTemp = gMainHUD.Find("EndButton_Bg");
if (mhTemp)
gEndButtonBg = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = gControlBarTransform.Find("Player_AttackArrow");
if (mhTemp)
gPlayerAttackArrow = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = gMainHUD.Find("CameraResetButton");
if (mhTemp)
gCameraResetButton = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gMainHUD.Find("CameraRotateLeftButton");
if (mhTemp)
gCameraRotateLeftButton = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gMainHUD.Find("CameraRotateRightButton");
if (mhTemp)
gCameraRotateRightButton = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
// CombatOnOff is searched across the whole scene with GameObject.Find, not under the HUD.
GameObject oCO = GameObject.Find("CombatOnOff");
if (oCO)
gCombatOnOff = oCO.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gMainHUD.Find("TutorialMessage");
if (mhTemp)
{
gTutorialMessage = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
// The tutorial text is cleared as soon as it is found, so no text from the scene shows at startup.
gTutorialMessage.Text = string.Empty;
}
mhTemp = gMainHUD.Find("Your Turn");
if (mhTemp)
gYourTurn = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
// A slash path searches nested children, here Player_Select inside Player_Bg inside the control
// bar.
mhTemp = gControlBarTransform.Find("Player_Bg/Player_Select");
if (mhTemp)
gPlayerSelect = mhTemp.GetComponent(typeof(UIScrollList)) as UIScrollList;
mhTemp = gControlBarTransform.Find("Player_Bg/Group_Icon");
if (mhTemp)
gGroupIcon = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = gControlBarTransform.Find("Player_Bg/Group_Icon_2");
if (mhTemp)
gGroupIcon2 = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = gControlBarTransform.Find("Player_Bg");
if (mhTemp)
gPlayerSelectBg = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = gMainHUD.Find("Ability_Bg/Ability_Select");
if (mhTemp)
gAbilitySelect = mhTemp.GetComponent(typeof(UIScrollList)) as UIScrollList;
mhTemp = gMainHUD.Find("Ability_Bg");
if (mhTemp)
gAbilityBg = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
// The target box holds the enemy's portrait list, name and HP texts, plus four status buttons that
// match the player's buttons read further down.
gTargetBox = gMainHUD.Find("Target");
if (gTargetBox)
{
mhTemp = gTargetBox.Find("EnemyProfile Pic");
if (mhTemp)
gEnemyProfilePic = mhTemp.GetComponent(typeof(UIScrollList)) as UIScrollList;
mhTemp = gTargetBox.Find("Name_Label");
if (mhTemp)
gEnemyNameLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gTargetBox.Find("HP_Label");
if (mhTemp)
gEnemyHPLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
// Values with a DropShadow twin are two separate SpriteText objects. Code that changes one text
// has to change its twin as well to keep them matching.
mhTemp = gTargetBox.Find("HP_Label_DropShadow");
if (mhTemp)
gEnemyHPLabelDS = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gTargetBox.Find("Fire Status");
if (mhTemp)
gTargetFireStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gTargetBox.Find("Frozen Status");
if (mhTemp)
gTargetFrozenStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gTargetBox.Find("Poison Status");
if (mhTemp)
gTargetPoisonedStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gTargetBox.Find("Stunned Status");
if (mhTemp)
gTargetStunnedStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
}
// The whole Attack GameObject is kept as well as its texts, so it can be moved as one unit below.
Transform atkT = gControlBarTransform.Find("Attack");
if (atkT)
{
gAttackObject = atkT.gameObject;
mhTemp = atkT.Find("Attack_Arrow");
if (mhTemp)
gAttackArrow = mhTemp.GetComponent(typeof(PackedSprite)) as PackedSprite;
mhTemp = atkT.Find("Attack_Chance");
if (mhTemp)
gAttackChance = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = atkT.Find("Attack_Chance_DropShadow");
if (mhTemp)
gAttackChanceDS = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = atkT.Find("Attack_Damage");
if (mhTemp)
gAttackDamage = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = atkT.Find("Attack_Damage_DropShadow");
if (mhTemp)
gAttackDamageDS = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = atkT.Find("Status_Chance");
if (mhTemp)
gStatusChance = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = atkT.Find("Status_Chance_DropShadow");
if (mhTemp)
gStatusChanceDS = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
}
Transform statsT = gControlBarTransform.Find("Stats");
if (statsT)
{
// These lookups search Player_Bg and Ability_Bg, yet sit inside the Stats check, so they happen
// only when the Stats child exists.
mhTemp = gControlBarTransform.Find("Player_Bg/Player_Name");
if (mhTemp)
gNameLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gMainHUD.Find("Ability_Bg/Ability_Name");
if (mhTemp)
gAbilityName = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = statsT.Find("Level_Label");
if (mhTemp)
gLevelLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gControlBarTransform.Find("Player_Bg/Player_HP");
if (mhTemp)
gHPLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gControlBarTransform.Find("Player_Bg/Player_HP_DropShadow");
if (mhTemp)
gHPLabelDS = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = statsT.Find("Move_Label");
if (mhTemp)
gMoveLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = statsT.Find("Strength_Label");
if (mhTemp)
gStrengthLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = statsT.Find("Defense_Label");
if (mhTemp)
gDefenseLabel = mhTemp.GetComponent(typeof(SpriteText)) as SpriteText;
mhTemp = gControlBarTransform.Find("Player_Bg/Fire Status");
if (mhTemp)
gFireStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gControlBarTransform.Find("Player_Bg/Frozen Status");
if (mhTemp)
gFrozenStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gControlBarTransform.Find("Player_Bg/Poison Status");
if (mhTemp)
gPoisonedStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
mhTemp = gControlBarTransform.Find("Player_Bg/Stunned Status");
if (mhTemp)
gStunnedStatus = mhTemp.GetComponent(typeof(UIButton)) as UIButton;
}
// When the device model string contains this marker, both tap-for-info hints are deactivated.
if (SystemInfo.deviceModel.Contains("OUYA"))
{
mhTemp = gMainHUD.Find("Ability_Bg/Ability_TapForInfo");
if (mhTemp)
mhTemp.gameObject.SetActive(false);
mhTemp = gMainHUD.Find("Control Bar/Player_Bg/Player_TapForInfo");
if (mhTemp)
mhTemp.gameObject.SetActive(false);
}
}
}
// With console controls, the attack block moves to the fixed local offset (-137, 51, 0) relative
// to its parent.
if (gDM.bConsoleControls)
gAttackObject.transform.localPosition = new Vector3(-137f, 51f, 0);
// Only x changes: the combat messages and player background move to the left side value, and the
// ability background to the right. In the example they land at -502, -502 and 502. These steps
// come after the lookups above, which assign the transforms they move.
float an = screenLSide;
Vector3 newPos_1 = gCombatMessages.position;
newPos_1.x = an;
gCombatMessages.position = newPos_1;
float aX = screenLSide;
Vector3 newPos_2 = gPlayerSelectBg.transform.position;
newPos_2.x = aX;
gPlayerSelectBg.transform.position = newPos_2;
float aX_0 = screenRSide;
Vector3 newPos_3 = gAbilityBg.transform.position;
newPos_3.x = aX_0;
gAbilityBg.transform.position = newPos_3;
}
}
