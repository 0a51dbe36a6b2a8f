/*
 * Sets up and runs the in-dungeon HUD's sphere menus, where the player picks the active entity's
 * ability or switches party member, and also opens the pause menu. Start adjusts the HUD once for
 * non-OUYA devices. AbilityWheel and PlayerWheel pause the game, turn the sphere to the current
 * choice, bring in their panel, lock closing for half a second through LockAbilityWheelFor, and
 * fill in the description text. The description methods record the last valid choice in
 * gLastGoodAbilityIndex or gLastGoodPlayerIndex. CloseAbilityWheel and ClosePlayerWheel do nothing
 * while bWheelRotating is set; otherwise they apply that choice, dismiss the panel and unpause.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class DungeonGUI : MonoBehaviour
{
	/// <summary>
	/// Both blocks run only when gDM.bIsOUYA is false, so on OUYA the HUD keeps its authored layout
	/// and its controller glyphs.
	/// </summary>
	public virtual void Start()
	{
		// On Cell Phones, we are going to bump up the Combat Messages position
		if (!gDM.bIsOUYA)
		{
			// Multiplying by 1.0f makes the later divisions produce fractional inches. For
			// example, 1080 x 1920 pixels at 440 dpi gives about 2.45 x 4.36 inches.
			float widthInches = DisplayMetricsAndroid.WidthPixels * 1.0f;
			float heightInches = DisplayMetricsAndroid.HeightPixels * 1.0f;
			widthInches /= DisplayMetricsAndroid.XDPI;
			heightInches /= DisplayMetricsAndroid.YDPI;
			// Pythagoras gives the diagonal in inches; in the example above that is about 5.0.
			float physicalScreenSize = Mathf.Sqrt((widthInches * widthInches) + (heightInches * heightInches));
			Debug.Log("physical screen width and height: " + widthInches + ", " + heightInches + ", " + physicalScreenSize + ", density: " + DisplayMetricsAndroid.Density + ", " + DisplayMetricsAndroid.DensityDPI);
			
			// This is set whenever the device is not OUYA, whatever size was measured above.
			bCellPhoneScreen = true;
			
			Debug.Log("DungeonGUI() - Upping the Scale of the Target Box");
			// Transform.position returns a copy, so the raised y is written into a local vector
			// and assigned back; setting .y on the property directly would not compile.
			float y = gCombatMessages.transform.position.y + 44;
			Vector3 vec = gCombatMessages.transform.position;
			vec.y = y;
			gCombatMessages.transform.position = vec;
		
			// Scale Up the Left/Right Buttons for Spheres
			Transform move = null;
			
			// Ability Sphere Buttons
			move = gMainHUD.transform.Find("Ability_Bg/Ability_Next");
			// Find returns null if the child path is renamed or moved, and this assignment would
			// then throw. Only x and y are enlarged; z stays at 1.
			move.localScale = new Vector3(1.75f, 1.75f, 1);
			move = gMainHUD.transform.Find("Ability_Bg/Ability_Previous");
			move.localScale = new Vector3(1.75f, 1.75f, 1);
			
			// Player Sphere Buttons
			move = gMainHUD.transform.Find("Control Bar/Player_Bg/Player_Next");
			move.localScale = new Vector3(1.75f, 1.75f, 1);
			move = gMainHUD.transform.Find("Control Bar/Player_Bg/Player_Previous");
			move.localScale = new Vector3(1.75f, 1.75f, 1);
		}
		
		// Disable buttons that are meant only for the OUYA
		if(!gDM.bIsOUYA)
		{
			// Each Find path is relative to gMainHUD, so these strings must match the HUD
			// hierarchy exactly.
			Debug.Log("Disabling OUYA Buttons");
			
			Transform go;
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("EndButton_Bg/OUYA A Black");
			// Deactivating the glyph object hides it along with all of its children.
			go.gameObject.SetActive(false);
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("Target/OUYA O Black");
			go.gameObject.SetActive(false);
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("Control Bar/Player_Bg/OUYA U Black");
			go.gameObject.SetActive(false);

			// Set each of the buttons in each element
			go = gMainHUD.Find("InvButton/OUYA Y Black");
			go.gameObject.SetActive(false);
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("CameraResetButton/OUYA LB Black");
			go.gameObject.SetActive(false);
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("CameraResetButton/OUYA RB Black");
			go.gameObject.SetActive(false);
			
			// Set each of the buttons in each element
			go = gMainHUD.Find("Ability_Bg/OUYA LT Black");
			go.gameObject.SetActive(false);

			// Set each of the buttons in each element
			go = gMainHUD.Find("PauseButton/OUYA Pause Black");
			go.gameObject.SetActive(false);
		}
	}
	
	/// <summary>
	/// Besides writing the description text, this makes the highlighted slot the entity's current
	/// attack at once. CloseAbilityWheel later settles on either gInitAttackIndex or
	/// gLastGoodAbilityIndex.
	/// </summary>
	public virtual void AbilityWheelDescription(int index)
	{
		Transform entityTransform = gDM.GetEntity();
		EntityInfo entity = entityTransform.GetComponent<EntityInfo>();
		PlayerInfo player = entityTransform.GetComponent<PlayerInfo>();
		entity.setCurrentAttackIndex(index);
				
		if(entity.getCurrentAttack().enabled)
		{
			gSphereAbilityDescriptionTitle.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, entity.getCurrentAttack().attackNameID);
			attackStats currentAttack = entity.getCurrentAttack();
			// Integer division halves the bonus for the minimum. With damageMin 3, damageMax 6 and
			// a bonus of 5, the range shown is 3+2 = 5 to 6+5 = 11.
			int minDamage = currentAttack.damageMin + (entity.GetBonusDamage()/2); // Half of the Bonus for Min
			int maxDamage = currentAttack.damageMax + entity.GetBonusDamage(); // 1:1 for Max
			// There are three layouts. Ranged non-healing attacks (max range above 1) show range
			// and damage. Healing attacks are shown in green. Any other attack shows damage only.
			// Each Color is joined into the text ahead of the segment it precedes: grey for
			// labels, red or green for values, white for unit text.
			if(currentAttack.attackRangeMax > 1 && !currentAttack.healing)
			{
				// For attackNameID 7, the text shows type, range and description, with no damage
				// line.
				if(entity.getCurrentAttack().attackNameID == 7)
					gSphereAbilityDescriptionText.Text = new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,0) + new UnityEngine.Color(0.501961f,0.078431f,0.078431f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackTypeDescriptionID) + "\n" +
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,1) + new UnityEngine.Color(0.784314f,0.078431f,0.078431f) + currentAttack.attackRangeMin + " - " + currentAttack.attackRangeMax + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 8) + 
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,3) + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackDescriptionID) ;				
												
				else
					gSphereAbilityDescriptionText.Text = new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,0) + new UnityEngine.Color(0.501961f,0.078431f,0.078431f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackTypeDescriptionID) + "\n" +
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,1) + new UnityEngine.Color(0.784314f,0.078431f,0.078431f) + currentAttack.attackRangeMin + " - " + currentAttack.attackRangeMax + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 8) + 
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,2) + new UnityEngine.Color(0.784314f,0.078431f,0.078431f) + minDamage + " - " + maxDamage + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 9) + "\n" +
														  DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackDescriptionID);
			}
			else if (currentAttack.healing)
			{
				// A healing attack whose status effect is DEFEND gets fixed text with the literal
				// value "2", and no range or damage.
				if (currentAttack.statusEffect.statusType == statusEffects.DEFEND)
					gSphereAbilityDescriptionText.Text = new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,0) + new UnityEngine.Color(0.078431f,0.501961f,0.078431f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 4) + "\n" + 
													new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 5) + new UnityEngine.Color(0.078431f,0.784314f,0.078431f) + "2" + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 9) + 
													new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 6);
				else
					gSphereAbilityDescriptionText.Text = new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,0) + new UnityEngine.Color(0.078431f,0.501961f,0.078431f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackTypeDescriptionID) + "\n" +
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,1) + new UnityEngine.Color(0.078431f,0.784314f,0.078431f) + currentAttack.attackRangeMin + " - " + currentAttack.attackRangeMax + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 8) + 
														  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,7) + new UnityEngine.Color(0.078431f,0.784314f,0.078431f) + minDamage + " - " + maxDamage + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 9) + "\n" +
														  DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackDescriptionID);
			}
			else
			{
				gSphereAbilityDescriptionText.Text = new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,0) + new UnityEngine.Color(0.501961f,0.078431f,0.078431f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackTypeDescriptionID) + "\n" +
													  new UnityEngine.Color(0.627451f,0.627451f,0.627451f) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force,2) + new UnityEngine.Color(0.784314f,0.078431f,0.078431f) + minDamage + " - " + maxDamage + new UnityEngine.Color(1,1,1) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Force, 9) + "\n" +
													  DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.Ability, currentAttack.attackDescriptionID);
			}
			// Only enabled abilities update this, so a locked slot that is merely viewed is never
			// applied on close.
			gLastGoodAbilityIndex = index;
		}
		else
		{
			// The ability is locked, so the title is hidden and the text says at which level it
			// unlocks.
			gSphereAbilityDescriptionTitle.Text = "?";
		
			int i = 0;
			// This stops at the first LevelTable entry that unlocks this ability index. The text
			// adds 1 because table index 0 is level 1, so a match at index 4 reads "Unlocked at
			// Level 5". With no match, i ends at LevelTable.Length and the text shows Length + 1.
			for (; i < player.LevelTable.Length; i++)
			{
				if (player.LevelTable[i].unlocksAbility && player.LevelTable[i].abilityIndex == index)
				{
					break;
				}
			}
			gSphereAbilityDescriptionText.Text = "Unlocked at Level " + (i + 1);
		}
	}
	
	/// <summary>
	/// Indexes outside 0 to 3 return early and leave the previous text in place.
	/// </summary>
	public virtual void PlayerWheelDescription(int index)
	{
		// Right now, we are going to assume that one of the player indexes is filled
		// we will have an empty state
		if(index < 0 || index > 3) return;
		
		EntityInfo playerInfo = gDM.gPlayerInfoList[index];
		
		// Unity's bool conversion is false for an empty slot and for a destroyed entity.
		if(playerInfo)
		{
			// Determine for player or Enemy
			PlayerInfo player = playerInfo.GetComponent<PlayerInfo>();
			// The temporaries default to zero, so an entity without a PlayerInfo shows only its
			// base stats.
			int tempItemStr = 0;
			int tempFlaskStr = 0;
			DungeonItem tempEquipment = null;
			string tempMessageStr = String.Empty;
			string tempMessageDef = String.Empty;
			
			if(player)
			{
				tempEquipment = player.GetEquippedWeapon();
				tempItemStr = (tempEquipment == null) ? 0 : tempEquipment.itemValue;
				// Attack = base strength + weapon itemValue + flask effect 2 + buff effect 2. For
				// example, strength 10, weapon 4, flask 2 and buff 1 show 17.
				tempFlaskStr = player.gEntityInfo.GetCurrentFlaskEffect(2) + player.gEntityInfo.GetCurrentBuffEffect(2);
			}
			// Magic users get the gMagicFormat label in place of gStrengthFormat; the sum is the
			// same.
			tempMessageStr = ((playerInfo.stats.magicUser) ? gMagicFormat : gStrengthFormat) + (playerInfo.stats.strength + tempItemStr + tempFlaskStr) + "\n";
				
			// The totals are reset so that the defense line never carries over the weapon's
			// numbers.
			tempItemStr = 0;
			tempFlaskStr = 0;
			if(player)
			{
				tempEquipment = player.GetEquippedArmor();
				tempItemStr = (tempEquipment == null) ? 0 : tempEquipment.itemValue;
				// Defense adds armor, flask effect 3 and buff effect 3, then subtracts the current
				// FIRE effect.
				tempFlaskStr = player.gEntityInfo.GetCurrentFlaskEffect(3) + player.gEntityInfo.GetCurrentBuffEffect(3) - player.gEntityInfo.GetEffectOfType(statusEffects.FIRE);
			}
			tempMessageDef = gDefenseFormat + (playerInfo.stats.defense + tempItemStr + tempFlaskStr) + "\n";

			
			gSpherePlayerDescriptionTitle.Text = playerInfo.stats.entityName;
			gSpherePlayerDescriptionText.Text = DMLocalization.instance.GetLocalizationText (DMLocalization.TABLE.Player, 2) + playerInfo.getHealth () + " / " + playerInfo.getHealthMax () + "\n" + 
												DMLocalization.instance.GetLocalizationText (DMLocalization.TABLE.Player, 5) + playerInfo.getMovement () + " / " + playerInfo.getMovementMax () + "\n" +
												tempMessageStr + tempMessageDef + "\n" +
												DMLocalization.instance.GetLocalizationText (DMLocalization.TABLE.Player, 138);
			// This is updated only for filled slots; ClosePlayerWheel switches to the entity
			// stored here.
			gLastGoodPlayerIndex = index;
		}
		else
		{
			gSpherePlayerDescriptionTitle.Text = "?";
			// An empty slot shows question marks in both title and text.
			gSpherePlayerDescriptionText.Text = "                        ???";
		}
	}
	
	/// <summary>
	/// The rotation lock is cleared first, and LockAbilityWheelFor sets it again further down.
	/// </summary>
	public virtual void AbilityWheel()
	{
		AbilityWheelRotate(false);
		Transform ezguiManager = ezGUI.transform.Find("Sphere GUI Manager");
		UIPanelManager panelManager = ezguiManager.GetComponent<UIPanelManager>();
		// Kept in a field so other members can reach the ability panel after it opens.
		gSphereAbilityGUITransform = ezguiManager.Find("Ability GUI");
		
		Transform sphereTransform = gSphereAbilityGUITransform.Find("Sphere");
		Transform delegateTransform = gSphereAbilityGUITransform.Find("SphereDelegate");
		gSphereAbilityDelegate = delegateTransform.GetComponent<SphereAbilityInputDelegate>();
		Transform playerZeroTransform = ezguiManager.Find("Ability GUI/Sphere/Payter");
		Transform playerOneTransform = ezguiManager.Find("Ability GUI/Sphere/Aegon");
		Transform playerTwoTransform = ezguiManager.Find("Ability GUI/Sphere/Roy");
		Transform playerThreeTransform = ezguiManager.Find("Ability GUI/Sphere/Failston");
		Transform entityTransform = gDM.GetEntity();
		EntityInfo entity = entityTransform.GetComponent<EntityInfo>();
	
		// This is saved so that closing with index -1 restores the attack the entity had before
		// the wheel opened.
		gInitAttackIndex = entity.getCurrentAttackIndex();
	
		gDM.cameraScript.TogglePlayerHealthBars(false);
		gDM.cameraScript.ToggleEnemyHealthBars(false);
		
		// Set up the sphere to use the current entity's ability index
		sphereTransform.eulerAngles = new Vector3(327,0,0);
		// The sphere is reset to a 327 degree tilt, then turned about its own up axis by 60
		// degrees per attack index; index 2 gives 120 degrees.
		sphereTransform.RotateAround(sphereTransform.position,sphereTransform.up,60 * entity.getCurrentAttackIndex());
		
		int iAbilityStartIndex = entity.getCurrentAttackIndex();		
		
		// The game is paused before the panel comes in, and the 0.5 s lock then keeps an early
		// press from closing it.
		gDM.PauseGame(true);
		panelManager.BringIn("Ability GUI");
		StartCoroutine(LockAbilityWheelFor(0.5f));
		
		// SendMessage finds the receiver by method name on the delegate's GameObject, so renaming
		// SetAbilityIndex there would break this call.
		gSphereAbilityDelegate.SendMessage("SetAbilityIndex", iAbilityStartIndex);
		
		// This shows the text for the starting ability and sets gLastGoodAbilityIndex if that
		// ability is enabled.
		AbilityWheelDescription(entity.getCurrentAttackIndex());

		int i;
		Component[] numButtons;
		// The entity name chooses which of the four sub-spheres is shown. Any other name leaves
		// all four as they were and colours no buttons.
		if(entity.stats.entityName == "Aegon")
		{
			playerOneTransform.gameObject.SetActive(true);
			playerZeroTransform.gameObject.SetActive(false);
			playerThreeTransform.gameObject.SetActive(false);
			playerTwoTransform.gameObject.SetActive(false);
			
			i = 0;
			// Inactive buttons are included. Button i is tinted from attacks[i] in hierarchy
			// order, so the button count must not exceed the attacks array.
			numButtons = playerOneTransform.GetComponentsInChildren(typeof(UIButton), true);
			
			// Cycle through Label buttons
			foreach(Component eachButton in numButtons)
			{
				// Disabled attacks are drawn grey at half alpha; enabled ones are drawn at full
				// white.
				if(!entity.attacks[i].enabled)
					(eachButton as UIButton).SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
				else
					(eachButton as UIButton).SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
				
				i += 1;
			}
		}
		else if (entity.stats.entityName == "Payter")
		{
			playerOneTransform.gameObject.SetActive(false);
			playerZeroTransform.gameObject.SetActive(true);
			playerThreeTransform.gameObject.SetActive(false);
			playerTwoTransform.gameObject.SetActive(false);
			
			i = 0;
			numButtons = playerZeroTransform.GetComponentsInChildren(typeof(UIButton), true);
			
			// Cycle through Label buttons
			foreach(Component eachButton in numButtons)
			{
				if(!entity.attacks[i].enabled)
					(eachButton as UIButton).SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
				else
					(eachButton as UIButton).SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
				
				i += 1;
			}
		}
		else if (entity.stats.entityName == "Roy")
		{
			playerOneTransform.gameObject.SetActive(false);
			playerZeroTransform.gameObject.SetActive(false);
			playerThreeTransform.gameObject.SetActive(false);
			playerTwoTransform.gameObject.SetActive(true);
			
			i = 0;
			numButtons = playerTwoTransform.GetComponentsInChildren(typeof(UIButton), true);
			
			// Cycle through Label buttons
			foreach(Component eachButton in numButtons)
			{
				if(!entity.attacks[i].enabled)
					(eachButton as UIButton).SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
				else
					(eachButton as UIButton).SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
				
				i += 1;
			}
		}
		else if (entity.stats.entityName == "Failston")
		{
			playerOneTransform.gameObject.SetActive(false);
			playerZeroTransform.gameObject.SetActive(false);
			playerThreeTransform.gameObject.SetActive(true);
			playerTwoTransform.gameObject.SetActive(false);
			
			i = 0;
			numButtons = playerThreeTransform.GetComponentsInChildren(typeof(UIButton), true);
			
			// Cycle through Label buttons
			foreach(Component eachButton in numButtons)
			{
				if(!entity.attacks[i].enabled)
					(eachButton as UIButton).SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
				else
					(eachButton as UIButton).SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
				
				i += 1;
			}
		}
	}
	
	/// <summary>
	/// The wheel opens only when the active entity is in the party list. Otherwise the main HUD is
	/// simply restored.
	/// </summary>
	public virtual void PlayerWheel()
	{
		AbilityWheelRotate(false);
		Transform ezguiManager = ezGUI.transform.Find("Sphere GUI Manager");
		UIPanelManager panelManager = ezguiManager.GetComponent<UIPanelManager>();
		gSpherePlayerGUITransform = ezguiManager.Find("Player GUI");
		
		Transform sphereTransform = gSpherePlayerGUITransform.Find("Sphere");
		Transform delegateTransform = gSpherePlayerGUITransform.Find("SphereDelegate");
		gSpherePlayerDelegate = delegateTransform.GetComponent<SpherePlayerInputDelegate>();
		Transform[] player = gDM.GetPlayerList();
		Transform currentEntityTransform = gDM.GetEntity();
		EntityInfo currentEntity = currentEntityTransform.GetComponent<EntityInfo>();
		
		// The list is refreshed first so that slot lookups and tinting reflect the current party.
		gDM.RefreshPlayerInfoList();
		EntityInfo[] infoList = gDM.gPlayerInfoList;
		
		int i;
		int iForceIndex = -1;
		for(i = 0; i < infoList.Length; i++)
		{
			// infoList[i] is tested first, so empty slots are skipped before their transform is
			// read.
			if(infoList[i] && currentEntityTransform == infoList[i].transform)
			{
				iForceIndex = i;
				break;
			}
		}
		
		// A negative index means the active entity is in no slot, so no wheel is shown.
		if(iForceIndex < 0)
		{
			SetMainHUD(true,false,false);
		}
		else
		{	
			// Cycle through Label buttons
			Component[] numButtons = sphereTransform.GetComponentsInChildren(typeof(UIButton), true);
			int j = 0;
			foreach(Component eachButton in numButtons)
			{
				// Button j is tinted from slot j in hierarchy order: empty slots are grey at half
				// alpha, filled ones are white.
				if(infoList[j] == null)
					(eachButton as UIButton).SetColor(new Color(0.5f, 0.5f, 0.5f, 0.5f));
				else
					(eachButton as UIButton).SetColor(new Color(1.0f, 1.0f, 1.0f, 1.0f));
				j += 1;
			}
			
			gDM.cameraScript.TogglePlayerHealthBars(false);
			gDM.cameraScript.ToggleEnemyHealthBars(false);
			
			// Set up the sphere to use the current entity's player index
			sphereTransform.eulerAngles = new Vector3(327,0,0);
			// The sphere turns 90 degrees per slot, which gives four positions, the same range
			// PlayerWheelDescription accepts.
			sphereTransform.RotateAround(sphereTransform.position,sphereTransform.up,90 * iForceIndex);
			gDM.PauseGame(true);
			
			panelManager.BringIn("Player GUI");
			StartCoroutine(LockAbilityWheelFor(0.5f));
			
			// Like SetAbilityIndex, this reaches the delegate by method name.
			gSpherePlayerDelegate.SendMessage("SetPlayerIndex", iForceIndex);

			PlayerWheelDescription(iForceIndex);
		}
	}
	
	/// <summary>
	/// bWheelRotating stays true for the given number of seconds. Both close methods ignore calls
	/// during that time.
	/// </summary>
	public virtual IEnumerator LockAbilityWheelFor(float seconds)
	{
		AbilityWheelRotate(true);
		yield return new WaitForSeconds(seconds);
		AbilityWheelRotate(false);
	}
	
	/// <summary>
	/// This is the shared flag read by CloseAbilityWheel and ClosePlayerWheel.
	/// </summary>
	public virtual void AbilityWheelRotate(bool rotate) { bWheelRotating = rotate; }
	
	/// <summary>
	/// Index -1 cancels and restores gInitAttackIndex. Any other value applies
	/// gLastGoodAbilityIndex, the last enabled ability shown.
	/// </summary>
	public virtual void CloseAbilityWheel(int index)
	{
		Transform activeEntityTransform = gDM.GetEntity();
		EntityInfo activeEntity = activeEntityTransform.GetComponent<EntityInfo>();
		// The active entity is read before this check, but nothing changes while the wheel is
		// locked.
		if(!bWheelRotating)
		{
			Transform ezguiManager = ezGUI.transform.Find("Sphere GUI Manager");
			UIPanelManager panelManager = ezguiManager.GetComponent<UIPanelManager>();
		
			if(index == -1)
				activeEntity.setCurrentAttackIndex(gInitAttackIndex);
			else
				activeEntity.setCurrentAttackIndex(gLastGoodAbilityIndex);
			
			// Player health bars are shown again only for a player's healing attack whose range y
			// is above 0. Enemy health bars, hidden when the wheel opened, are not changed here.
			if(!activeEntity.IsEnemy && activeEntity.getCurrentAttack().healing)
			{
				if(activeEntity.getRange().y > 0)
					gDM.cameraScript.TogglePlayerHealthBars(true);
				else
					gDM.cameraScript.TogglePlayerHealthBars(false);
			}
			else
			{
				gDM.cameraScript.TogglePlayerHealthBars(false);
			}
			
			// The panel is dismissed and the HUD restored before the game is unpaused.
			panelManager.Dismiss();
			SetMainHUD(true, false, false);
			gDM.PauseGame(false);
		}
	}
	
	public virtual void ClosePlayerWheel()
	{
		if(!bWheelRotating)
		{
			Transform ezguiManager = ezGUI.transform.Find("Sphere GUI Manager");
			UIPanelManager panelManager = ezguiManager.GetComponent<UIPanelManager>();
			// gLastGoodPlayerIndex is set only by PlayerWheelDescription for a filled slot.
			EntityInfo player = gDM.gPlayerInfoList[gLastGoodPlayerIndex];
		
			// Unpausing comes before the switch coroutine starts.
			gDM.PauseGame(false);
			
			// Hidden entities and emptied slots are skipped, so the active entity stays as it was.
			if (player && !player.bEntityHidden)
				StartCoroutine(gDM.setEntity(player.transform, true));
			
			panelManager.Dismiss();
			SetMainHUD(true, false, false);
		}
	}
	
	/// <summary>
	/// As a coroutine this returns at once during events, before any input is blocked.
	/// </summary>
	public virtual IEnumerator PauseGame() 
	{
		if(gDM.bEventRunning) yield break;// Don't allow Pause During Events
	
		// Input is blocked before the pause flag is set and the menu comes in.
		BlockInput(true);
		gDM.gPauseGame = true;
		
		// If the main HUD is hidden while the character menu exists, the character card is toggled
		// back first.
		if(gMainHUD && gCharacterMenu && !gMainHUDVisible)
			ToggleCharacterCard();
		
		SetMainHUD(false, false, false);
		gPauseMenu.BringIn("Pause Panel");
		
		// The cursor appears half a second after the pause panel starts to come in.
		yield return new WaitForSeconds(0.5f);
		
		TurnOnCursor();
	}
}
