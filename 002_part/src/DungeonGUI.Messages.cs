/*
 * Builds the attack preview panel and the scrolling combat log for the dungeon screen.
 * SetAttackEnabled slides the attack arrow in and fills paired labels with hit chance, a damage
 * range and any status-effect chance for the chosen source, target and attack. The Add…Message
 * helpers each assemble a Message from coloured MessageComponent pieces, mostly localized
 * INGAME_GUI strings, and all of them end in AddMessage(Message). AddMessage pushes the log rows
 * down one slot, writes the new message into row 0 and restarts that row's timer.
 * displayWinLoseText sets the bGameOver flag and GameEnded reports it.
 */
using System;
using System.Collections;
using UnityEngine;

public partial class DungeonGUI : MonoBehaviour
{

    /// <summary>
    /// Refreshes the attack preview for one source/target/attack combination. Every label has a DS
    /// twin that is always given identical text, so any change to one must be mirrored on the
    /// other. Damage and status labels are blanked on every call, but gAttackChance is only
    /// overwritten once a target exists. With a null target the panel is hidden straight after the
    /// slide-in tween is started.
    /// </summary>
    public virtual void SetAttackEnabled(bool enable, attackStats attack, EntityInfo srcEntityInfo, EntityInfo targetEntityInfo, bool validPosition )
    {
        // Visibility follows enable first, but the null-target check below can still hide the
        // panel after this line has shown it.
        gAttackObject.SetActive(enable);
        // The damage and status labels are cleared up front so nothing from the previous preview
        // survives when a branch below leaves them untouched.
        gAttackDamage.Text = string.Empty;
        gAttackDamageDS.Text = string.Empty;
        gStatusChance.Text = string.Empty;
        gStatusChanceDS.Text = string.Empty;
        // The clipping rect's left edge is the select background's x plus half its width. Y, width
        // and height are fixed at -512, 580 and 400 whatever the arrow's size.
        gAttackArrow.ClippingRect = new Rect3D(new Rect(gPlayerSelectBg.transform.position.x + gPlayerSelectBg.width / 2, -512f, 580f, 400f));
        if (enable)
        {
            // Set before the tween starts. The tween's completion callback is the only thing in
            // this class that clears it on the enable path.
            bArrowIsAnimating = true;
            // Resting x for the arrow: background x, plus half the background width, plus half the
            // arrow width. For example x 100, background width 200 and arrow width 80 give 100 +
            // 100 + 40 = 240.
            float posLocal = gPlayerSelectBg.transform.position.x + (gPlayerSelectBg.width / 2) + (gAttackArrow.width / 2);
            // Place the object one arrow-width to the left of screenLSide so the tween visibly
            // slides it in. It sits at the control bar's y and a fixed z of 480.
            gAttackObject.transform.position = new Vector3(screenLSide - gAttackArrow.width, gControlBarTransform.position.y, 480f);
            // Half-second ease-out move to the resting x. When it finishes, iTween sends the
            // "ArrowNotAnimating" message to this component's GameObject.
            iTween.MoveTo(gAttackObject, new Hashtable() { { "position", new Vector3(posLocal, gControlBarTransform.position.y, 480f) }, { "time", 0.5f }, { "easeType", iTween.EaseType.easeOutQuad }, { "onCompleteTarget", gameObject }, { "onComplete", "ArrowNotAnimating" } });
        }
        else
            bArrowIsAnimating = false;
        // Without a target there is nothing to preview, so the panel is forced off even if enable
        // was true. The chance label keeps whatever text it last had.
        if (targetEntityInfo == null)
        {
            gAttackObject.SetActive(false);
            return;
        }
        // Arrow colour: red for an enemy target and green for a friendly one when the position is
        // valid, grey when it is not, whatever the target is.
        if (validPosition)
        {
            if (targetEntityInfo.IsEnemy)
                gAttackArrow.SetColor(Color.red);
            else
                gAttackArrow.SetColor(Color.green);
        }
        else
            gAttackArrow.SetColor(Color.grey);
        // On an invalid position only a reason text is shown, picked in priority order: a healing
        // attack aimed at an enemy, then a stunned source, then a source that has already
        // attacked, then the general fallback.
        if (!validPosition)
        {
            // This branch reads the source's current attack rather than the attack parameter. Its
            // name is put on its own line above the localized reason.
            if (targetEntityInfo.IsEnemy && srcEntityInfo.getCurrentAttack().healing)
            {
                gAttackChance.Text = srcEntityInfo.getCurrentAttack().attackName + "\n" + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 57);                    
                gAttackChanceDS.Text = srcEntityInfo.getCurrentAttack().attackName + "\n" + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 57);                                            
            }
            else if (srcEntityInfo.IsStunned())
            {                    
                gAttackChance.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 58);
                gAttackChanceDS.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 58);
            }
            else if (srcEntityInfo.HasAttacked())
            {                    
                gAttackChance.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 59);
                gAttackChanceDS.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 59);
            }
            else
            {                    
                gAttackChance.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 60);
                gAttackChanceDS.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 60);
            }                
        }
        else
        {
            // Valid position: show the attack's accuracy as a percentage followed by a localized
            // suffix.
            gAttackChance.Text = string.Empty + attack.attackAccuracy + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 61);
            gAttackChanceDS.Text = gAttackChance.Text;
            // The lower bound adds only half of the source's bonus damage, and integer division
            // drops the remainder. With damageMin 4 and bonus 5 this gives 4 + 2 = 6.
            int minDamage = attack.damageMin + srcEntityInfo.GetBonusDamage() / 2;
            // The target adjusts each bound before display. The healing flag is passed through,
            // and false is passed for the last argument for both bounds.
            int modifiedMinDamage = targetEntityInfo.PreModifyDamage(minDamage, attack.healing, false);
            // The upper bound gets the full bonus. With damageMax 8 and bonus 5 it is 13, so
            // before target modification the label would read 6-13.
            int maxDamage = attack.damageMax + srcEntityInfo.GetBonusDamage();
            int modifiedMaxDamage = targetEntityInfo.PreModifyDamage(maxDamage, attack.healing, false);
            gAttackDamage.Text = string.Empty + modifiedMinDamage + "-" + modifiedMaxDamage + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 62);
            gAttackDamageDS.Text = gAttackDamage.Text;

            // When the current attack's attackNameID equals 7, the computed damage range is
            // replaced by a fixed localized text.
            if(srcEntityInfo.getCurrentAttack().attackNameID == 7)
            {
                gAttackDamage.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 63);
                gAttackDamageDS.Text = gAttackDamage.Text;
            }               

            // These two labels were already cleared at the top of the method, and they are cleared
            // again here before the status switch fills them.
            gStatusChance.Text = string.Empty;
            gStatusChanceDS.Text = string.Empty;

            // Logged on every valid-position preview, so this fires each time the preview is
            // refreshed.
            Debug.Log("attack.statusEffect.statusType: " + attack.statusEffect.statusType);

            // Each damaging status shows its hit chance as a percentage with its own localized
            // name. SHIELD, CURE and TAUNT deliberately leave the status label empty.
            switch (attack.statusEffect.statusType)
            {
                case statusEffects.FIRE:
                    gStatusChance.Text = string.Empty + attack.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 41);
                    gStatusChanceDS.Text = gStatusChance.Text;
                    break;
                case statusEffects.ICE:
                    gStatusChance.Text = string.Empty + attack.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 42);
                    gStatusChanceDS.Text = gStatusChance.Text;
                    
                    break;
                case statusEffects.POISON:
                    gStatusChance.Text = string.Empty + attack.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 40);
                    gStatusChanceDS.Text = gStatusChance.Text;                    
                    break;
                case statusEffects.STUN:
                    gStatusChance.Text = string.Empty + attack.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 43);
                    gStatusChanceDS.Text = gStatusChance.Text;
                    break;
                case statusEffects.KNOCKBACK:
                    gStatusChance.Text = string.Empty + attack.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 64);
                    gStatusChanceDS.Text = gStatusChance.Text;
                    break;
                case statusEffects.SHIELD:
                case statusEffects.CURE:
                case statusEffects.TAUNT:
                    break;
                // DEFEND is handled in the default branch. It does not touch the status label but
                // replaces the damage range with a fixed localized text. Any other unlisted
                // status, NONE included, changes nothing here.
                default:
                    if( attack.statusEffect.statusType == statusEffects.DEFEND )
                    {
                        gAttackDamage.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 65);
                        gAttackDamageDS.Text = gAttackDamage.Text;
                    }
                    break;
            }
            
            // Show weapon specific status which also applies
            if( attack.statusEffect.statusType == statusEffects.NONE )
            {                
                // The source is expected to carry a PlayerInfo component, because its equipped
                // weapon supplies the extra status line.
                PlayerInfo srcPlayerInfo = srcEntityInfo.GetComponent(typeof(PlayerInfo)) as PlayerInfo;

                DungeonItem weapon = srcPlayerInfo.GetEquippedWeapon();

                // Only five weapon statuses produce text. Any other weapon status leaves the label
                // empty, as it was left above.
                switch( weapon.statusEffect.statusType )
                {
                    case statusEffects.GOLDSTEAL:
                        gStatusChance.Text = string.Empty + weapon.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 66);
                        gStatusChanceDS.Text = gStatusChance.Text;
                        break;
                    case statusEffects.LIFESTEAL:
                        gStatusChance.Text = string.Empty + weapon.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 67);
                        gStatusChanceDS.Text = gStatusChance.Text;
                        break;
                    case statusEffects.RESTOREATTACK:
                        gStatusChance.Text = string.Empty + weapon.statusEffect.hitChance + "% " + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 68);
                        gStatusChanceDS.Text = gStatusChance.Text;
                        break;
                    // Unlike the cases above, this case appends with +=. Because the label is
                    // empty at this point it ends up as just "chance% +amount" plus the localized
                    // suffix, with minDamage as the amount.
                    case statusEffects.MOVEBOOST:
                        gStatusChance.Text += string.Empty + weapon.statusEffect.hitChance + "% +" + weapon.statusEffect.minDamage + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 69);
                        gStatusChanceDS.Text = gStatusChance.Text;
                        break;
                    // Same pattern as MOVEBOOST, using a different localized suffix for an attack
                    // boost.
                    case statusEffects.ATTACKBOOST:
                        gStatusChance.Text += string.Empty + weapon.statusEffect.hitChance + "% +" + weapon.statusEffect.minDamage + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 70);
                        gStatusChanceDS.Text = gStatusChance.Text;
                        break;
                }
            }
        }
    }

    /// <summary>
    /// Only sets the game-over flag that GameEnded returns. The playerWin argument does not affect
    /// anything in this method.
    /// </summary>
    public virtual void displayWinLoseText(bool playerWin)
    {
        bGameOver = true;
    }

    public virtual bool GameEnded()
    {
        return bGameOver;
    }

    /// <summary>
    /// Convenience overload: a single white component holding the given text.
    /// </summary>
    public virtual void AddMessage( string messageString )
    {
        Message m = new Message(1);
        m.component[0] = new MessageComponent(Color.white, messageString);
        AddMessage(m);
    }

    /// <summary>
    /// Same as the single-string overload, except the caller chooses the colour of the one
    /// component.
    /// </summary>
    public virtual void AddMessage( string messageString, Color messageColor )
    {
        Message m = new Message(1);
        m.component[0] = new MessageComponent(messageColor, messageString);
        AddMessage(m);
    }

    /// <summary>
    /// Builds a hit or heal log line from localized fragments. damage.x is the main amount and
    /// damage.y an optional second amount, which is shown in brackets only when it is above zero.
    /// </summary>
    public virtual void AddHitMessage( string sourceName, string targetName, string abilityName, Color abilityColor, Vector2 damage, bool isHealing )
    {
        // Picks one of two localized verb texts depending on isHealing. That text is coloured
        // green for a heal and red for damage at component 1.
        string h = ((isHealing) ? (DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 34)) : (DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 35)));
        // The component array size must match the slots filled below: 10 when damage.y > 0,
        // because slots 7 to 9 are used, and 7 otherwise. A size too small would throw when a slot
        // is assigned, and unfilled slots would be null when AddMessage reads them.
        Message m = new Message((damage.y>0) ? 10 : 7);        
        m.component[0] = new MessageComponent(Color.white, sourceName);
        m.component[1] = new MessageComponent((isHealing) ? Color.green : Color.red, h);
        // When source and target are the same name, localized text 0 is used in place of the
        // target's name. Localized text 1 is appended in both cases.
        m.component[2] = new MessageComponent( Color.white, ((targetName != sourceName) ? targetName : DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 0)) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 1));
        m.component[3] = new MessageComponent(abilityColor, abilityName);
        m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2));
        // The amount is drawn in the same colour as the verb. For damage (12, 3) this slot shows
        // "12" and the bracketed part below shows "3".
        m.component[5] = new MessageComponent((isHealing) ? Color.green : Color.red, damage.x.ToString());
        m.component[6] = new MessageComponent(Color.white,  DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 11));
        if (damage.y>0)
        {
            m.component[7] = new MessageComponent(Color.white, " (");
            // The bracketed secondary amount uses the same fixed RGB colour that the shield and
            // poison texts use.
            m.component[8] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), damage.y.ToString());
            m.component[9] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 7) + ")");
        }
        AddMessage(m);
    }

    /// <summary>
    /// Miss line in three parts: source and target names joined by localized texts 17 and 1, then
    /// the ability name in its own colour, then "!".
    /// </summary>
    public virtual void AddMissMessage( string sourceName, string targetName, string abilityName, Color abilityColor )
    {
        Message m = new Message(3);
        m.component[0] = new MessageComponent(Color.white, sourceName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 17) + targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 1));
        m.component[1] = new MessageComponent(abilityColor, abilityName);
        m.component[2] = new MessageComponent(Color.white, "!");
        AddMessage(m);
    }

    /// <summary>
    /// Cure line: the source name, a green verb, the target (or localized text 0 when it is the
    /// source itself) followed by text 4, the green count, then a trailing word.
    /// </summary>
    public virtual void AddCureMessage( string sourceName, string targetName, int numEffects )
    {
        Message m = new Message(5);
        m.component[0] = new MessageComponent(Color.white, sourceName);
        m.component[1] = new MessageComponent(Color.green, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 18));
        m.component[2] = new MessageComponent(Color.white, ((targetName != sourceName) ? targetName : DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 0)) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 4));
        m.component[3] = new MessageComponent(Color.green, numEffects.ToString());
        // A count of 0 or 1 uses localized text 10 and anything larger uses text 9, so the
        // trailing word follows the number.
        m.component[4] = new MessageComponent(Color.white, (numEffects <= 1) ? DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 10) : DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 9));
        AddMessage(m);
    }

    /// <summary>
    /// Shield line built on the same pattern as the cure line. The verb and the amount share the
    /// fixed colour used for secondary damage.
    /// </summary>
    public virtual void AddShieldMessage( string sourceName, string targetName, int shieldAmount )
    {
        Message m = new Message(5);
        m.component[0] = new MessageComponent(Color.white, sourceName);
        m.component[1] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 19));
        m.component[2] = new MessageComponent(Color.white, ((targetName != sourceName) ? targetName : DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 0)) + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2));
        m.component[3] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), shieldAmount.ToString());
        m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 11));
        AddMessage(m);
    }

    /// <summary>
    /// Announces a newly applied status on targetName. Only FIRE, ICE, POISON, STUN and DEFEND
    /// build a message, and any other status returns without logging anything.
    /// </summary>
    public virtual void AddApplyStatusMessage( string targetName, statusEffects statusType )
    {
        Message m = null;
        switch( statusType )
        {
            // FIRE, ICE, POISON and STUN all share one three-part layout: name plus localized text
            // 6, a coloured status word, then "!". Only the colour and the word differ.
            case statusEffects.FIRE:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 6));
                m.component[1] = new MessageComponent(new Color(1.0f, 0.69411767f, 0.0f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 20));
                m.component[2] = new MessageComponent(Color.white, "!");
                break;
            case statusEffects.ICE:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 6));
                m.component[1] = new MessageComponent(Color.blue, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 21));
                m.component[2] = new MessageComponent(Color.white, "!");
                break;
            case statusEffects.POISON:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 6));
                m.component[1] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 22));
                m.component[2] = new MessageComponent(Color.white, "!");
                break;
            case statusEffects.STUN:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 6));
                m.component[1] = new MessageComponent(new Color(1.0f, 0.72156864f, 0.39607844f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 23));
                m.component[2] = new MessageComponent(Color.white, "!");
                break;
            // DEFEND is a single white component: the name followed by localized text 13.
            case statusEffects.DEFEND:
                m = new Message(1);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 13));
                break;
        }
        // m stays null for unlisted statuses. Passing it on would make AddMessage dereference
        // null, so the method returns first.
        if (m == null)
            return;
        AddMessage(m);
    }

    /// <summary>
    /// Logs a status effect taking effect on a turn. Damage-over-time statuses reuse
    /// AddHitMessage's optional bracketed secondary amount, and the steal and boost statuses use
    /// damage.x as their amount.
    /// </summary>
    public virtual void AddStatusMessage( string targetName, Vector2 damage, statusEffects statusType )
    {
        Message m = null;
        switch( statusType )
        {
            case statusEffects.FIRE:
                // As in AddHitMessage, 8 slots are allocated only when damage.y > 0, because slots
                // 5 to 7 hold the bracketed part.
                m = new Message((damage.y>0) ? 8 : 5);
                m.component[0] = new MessageComponent(Color.white, targetName);
                m.component[1] = new MessageComponent(new Color(1.0f, 0.69411767f, 0.0f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 24));
                m.component[2] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2));
                m.component[3] = new MessageComponent(Color.red, damage.x.ToString());
                m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 11));
                if (damage.y>0)
                {
                    m.component[5] = new MessageComponent(Color.white, " (");
                    m.component[6] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), damage.y.ToString());
                    m.component[7] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 7) + ")");
                }
                break;
            case statusEffects.ICE:
                m = new Message((damage.y>0) ? 8 : 5);
                m.component[0] = new MessageComponent(Color.white, targetName);
                m.component[1] = new MessageComponent(Color.blue, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 25));
                m.component[2] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2));
                m.component[3] = new MessageComponent(Color.red, damage.x.ToString());
                m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 11));
                if (damage.y>0)
                {
                    m.component[5] = new MessageComponent(Color.white, " (");
                    m.component[6] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), damage.y.ToString());
                    m.component[7] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 7) + ")");
                }
                break;
            case statusEffects.POISON:
                m = new Message((damage.y>0) ? 8 : 5);
                // POISON and STUN append localized text 5 to the target's name. FIRE and ICE put
                // the name on its own.
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 5));
                m.component[1] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 26));
                m.component[2] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2));
                m.component[3] = new MessageComponent(Color.red, damage.x.ToString());
                m.component[4] = new MessageComponent(Color.white,  DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 11));
                if (damage.y>0)
                {
                    m.component[5] = new MessageComponent(Color.white, " (");
                    m.component[6] = new MessageComponent(new Color(0.7647059f, 0.0f, 0.65882355f), damage.y.ToString());
                    m.component[7] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 7) + ")");
                }
                break;
            // STUN carries no amount, so the damage argument is ignored and three fixed parts are
            // used.
            case statusEffects.STUN:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 5));
                m.component[1] = new MessageComponent(new Color(1.0f, 0.72156864f, 0.39607844f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 23));
                m.component[2] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 12));
                break;
            // The amount and localized text 27 are joined into one coloured component after the
            // target name and text 8.
            case statusEffects.GOLDSTEAL:
                m = new Message(3);
                m.component[0] = new MessageComponent(Color.white, targetName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 8));
                m.component[1] = new MessageComponent(new Color(0.8784314f, 0.6627451f, 0.13333334f), (damage.x.ToString()+DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 27)));
                m.component[2] = new MessageComponent(Color.white,  "!");
                break;
            // Life-steal line with five parts. damage.x is the amount shown in red, between
            // localized texts 3 and 29.
            case statusEffects.LIFESTEAL:
                m = new Message(5);
                m.component[0] = new MessageComponent(Color.white, targetName);
                m.component[1] = new MessageComponent(new Color(0.13333334f, 0.6627451f, 0.13333334f), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 28));
                m.component[2] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 3));
                m.component[3] = new MessageComponent(Color.red, damage.x.ToString());
                m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 29));
                break;
            // Component 0 is a fixed literal rather than a parameter. The target's name gets an
            // English "'s" suffix that is not taken from the localization table.
            case statusEffects.RESTOREATTACK:
                m = new Message(5);
                m.component[0] = new MessageComponent(Color.white, "Roy");
                m.component[1] = new MessageComponent(Color.green, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 30));
                m.component[2] = new MessageComponent(Color.white, targetName + "'s" );
                m.component[3] = new MessageComponent(Color.red, damage.x.ToString());
                m.component[4] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 16));
                break;
            // MOVEBOOST and ATTACKBOOST share one layout. Only component 3 changes, using
            // localized text 32 for movement and text 33 for attack.
            case statusEffects.MOVEBOOST:
            case statusEffects.ATTACKBOOST:
                m = new Message(5);
                m.component[0] = new MessageComponent(Color.white, "Roy");
                m.component[1] = new MessageComponent(Color.green, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 24));
                m.component[2] = new MessageComponent(Color.white, targetName + "'s"  );
                if( statusType == statusEffects.MOVEBOOST )
                    m.component[3] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 32) );
                else if( statusType == statusEffects.ATTACKBOOST )
                    m.component[3] = new MessageComponent(Color.white, DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 33) );
                // Both damage values are used here. For example (2, 3) renders "+2", then
                // localized text 2, then "3", then text 14.
                m.component[4] = new MessageComponent(Color.green, "+" + damage.x + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 2) + damage.y + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 14));
                break;
        }
        // Statuses with no case above, NONE and DEFEND among them, leave m null and log nothing.
        if (m == null)
            return;
        AddMessage(m);
    }

    /// <summary>
    /// Kill line: the victim name and localized text 15 in red, then "+xp" with text 36 in
    /// brackets.
    /// </summary>
    public virtual void AddXPMessage( string victimName, int xp )
    {
        Message m = new Message(4);
        m.component[0] = new MessageComponent(Color.red, victimName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 15));
        m.component[1] = new MessageComponent(Color.white, " (");
        m.component[2] = new MessageComponent(new Color(1.0f, 0.69411767f, 0.0f), "+" + xp + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.INGAME_GUI, 36));
        m.component[3] = new MessageComponent(Color.white, ")");
        AddMessage(m);
    }

    /// <summary>
    /// Produces the same single white component as AddMessage(string).
    /// </summary>
    public virtual void AddStringMessage( string theMessage )
    {
        Message m = new Message(1);
        m.component[0] = new MessageComponent(Color.white, theMessage);
        AddMessage(m);
    }

    /// <summary>
    /// Every helper above ends here. Rows run from 0 (newest) to gNumCombatStrings - 1.
    /// gCombatMessage, gCombatElements and gCombatStringTime are parallel arrays indexed by row and
    /// must all have at least gNumCombatStrings entries.
    /// </summary>
    public virtual void AddMessage( Message message )
    {
        int index = 0;
        string s = string.Empty;
        // Walking from the bottom row upward lets each row copy its predecessor before that
        // predecessor is overwritten. Walking the other way would smear one message down every
        // row.
        for (index = gNumCombatStrings - 1; index > 0; --index)
        {
            // A row takes over its predecessor only when that predecessor is active and its timer
            // is nonzero. Otherwise the row keeps its current content, visibility and timer.
            if (gCombatElements[index - 1].gameObject.activeSelf && gCombatStringTime[index - 1] != 0.0)
            {
                gCombatElements[index].gameObject.active = true;
                gCombatMessage[index] = gCombatMessage[index - 1];
                gCombatElements[index].Text = gCombatElements[index - 1].Text;
                // Copied rows fade to full opacity in 0.1 s, so a row that had been fading out
                // becomes fully visible again as it moves down.
                iTween.FadeTo(gCombatElements[index].gameObject, new Hashtable() { { "alpha", 1.0f }, { "time", 0.1f } });
                // The timer moves down with the message, so a shifted line keeps its remaining
                // time instead of restarting.
                gCombatStringTime[index] = gCombatStringTime[index - 1];
            }
        }
        gCombatMessage[0] = message;
        s = string.Empty;
        // The display string is every component's colour followed by its text, in array order. A
        // component left unset by a caller would fail here.
        for (index = 0; index < message.component.Length; ++index)
        {
            s += message.component[index].componentColor;
            s += message.component[index].componentText;
        }
        gCombatElements[0].Text = s;
        gCombatElements[0].gameObject.active = true;
        // The newest row fades in more slowly (0.6 s) than shifted rows, and its timer restarts
        // from the full gCombatTime.
        iTween.FadeTo(gCombatElements[0].gameObject, new Hashtable() { { "alpha", 1.0f }, { "time", 0.6f } });
        gCombatStringTime[0] = gCombatTime;
    }
}
