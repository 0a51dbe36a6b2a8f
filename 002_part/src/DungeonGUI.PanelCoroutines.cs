/*
 * Runs three timed dungeon-screen UI sequences as hand-built generator state machines: pausing,
 * announcing the player's turn, and showing the level-complete summary. Each generator keeps a
 * reference to the owning DungeonGUI and creates a new enumerator whenever it is enumerated, so
 * every run starts again from state 0. Each enumerator does its setup on the first MoveNext, moves
 * to state 2 while yielding one WaitForSeconds, does its follow-up work on the next MoveNext, and
 * then reports completion. A state of 1 ends at once. All UI, audio and game-manager work goes
 * through fields and methods of the owner.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang;
using Boo.Lang.Runtime;
using UnityEngine;

public partial class DungeonGUI : MonoBehaviour
{
	/// <summary>
	/// Pause sequence: blocks input and sets the pause flag, swaps the HUD for the pause panel,
	/// then turns the cursor on half a second later.
	/// </summary>
	[Serializable]
	internal sealed class PauseMenuGenerator : GenericGenerator<WaitForSeconds>
	{
		internal DungeonGUI owner;

		public PauseMenuGenerator(DungeonGUI self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new PauseMenuEnumerator(owner);
		}

		[Serializable]
		internal sealed class PauseMenuEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal DungeonGUI owner;

			public PauseMenuEnumerator(DungeonGUI self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				// This follow-up step runs on the call after the 0.5 s wait.
				case 2:
					owner.TurnOnCursor();
					YieldDefault(1);
					return false;
				}
				// While an event is running, the sequence ends on its first step without pausing,
				// blocking input or opening any panel.
				if (owner.gDM.bEventRunning)
				{
					return false;
				}
				owner.BlockInput(true);
				owner.gDM.gPauseGame = true;
				// The character card is toggled only when the main HUD and character menu objects
				// both exist and the main HUD is hidden. Otherwise the card is left as it is.
				if (owner.gMainHUD && owner.gCharacterMenu && !owner.gMainHUDVisible)
				{
					owner.ToggleCharacterCard();
				}
				owner.SetMainHUD(false, false, false);
				owner.gPauseMenu.BringIn("Pause Panel");
				// Moves to state 2 and hands the caller a 0.5 s wait, so the cursor step runs on
				// the next MoveNext.
				return Yield(2, new WaitForSeconds(0.5f));
			}
		}
	}

	/// <summary>
	/// Turn announcement: pauses the game and plays the turn sound at once, then after 0.1 s brings
	/// in the turn panel and marks it active.
	/// </summary>
	[Serializable]
	internal sealed class YourTurnGenerator : GenericGenerator<WaitForSeconds>
	{
		internal DungeonGUI owner;

		public YourTurnGenerator(DungeonGUI self_)
		{
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			return new YourTurnEnumerator(owner);
		}

		[Serializable]
		internal sealed class YourTurnEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal DungeonGUI owner;

			public YourTurnEnumerator(DungeonGUI self_)
			{
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					owner.gYourTurnPanel.BringIn();
					// This flag is set only after the panel is brought in, so it stays false
					// during the short wait.
					owner.bYourTurnActive = true;
					YieldDefault(1);
					return false;
				}
				owner.gDM.PauseGame(true);
				owner.audio.PlayOneShot(owner.gDM.gameSoundEffects.yourTurn);
				return Yield(2, new WaitForSeconds(0.1f));
			}
		}
	}

	/// <summary>
	/// Level-complete sequence. The constructor captures the end-of-level stats, and each
	/// enumerator gets its own copy of them.
	/// </summary>
	[Serializable]
	internal sealed class LevelCompleteGenerator : GenericGenerator<WaitForSeconds>
	{
		internal bool isTutorial;

		internal int damageDealt;

		internal int damageTaken;

		internal int damageHealed;

		internal int xpEarned;

		internal int goldAccumulated;

		internal int secretsFound;

		internal int totalSecrets;

		internal DungeonGUI owner;

		public LevelCompleteGenerator(bool isTutorial, int damageDealt, int damageTaken, int damageHealed, int xpEarned, int goldAccumulated, int secretsFound, int totalSecrets, DungeonGUI self_)
		{
			this.isTutorial = isTutorial;
			this.damageDealt = damageDealt;
			this.damageTaken = damageTaken;
			this.damageHealed = damageHealed;
			this.xpEarned = xpEarned;
			this.goldAccumulated = goldAccumulated;
			this.secretsFound = secretsFound;
			this.totalSecrets = totalSecrets;
			owner = self_;
		}

		public override IEnumerator<WaitForSeconds> GetEnumerator()
		{
			// The stats are ints and a bool, so each new enumerator copies the values the
			// generator holds now.
			return new LevelCompleteEnumerator(isTutorial, damageDealt, damageTaken, damageHealed, xpEarned, goldAccumulated, secretsFound, totalSecrets, owner);
		}

		[Serializable]
		internal sealed class LevelCompleteEnumerator : GenericGeneratorEnumerator<WaitForSeconds>, IEnumerator
		{
			internal GameObject bgMusicObject;

			internal AudioSource bgMusicSource;

			internal int tutorialHeaderY;

			internal Vector3 tutorialHeaderPosition;

			internal int statsHeaderY;

			internal Vector3 statsHeaderPosition;

			internal bool isTutorial;

			internal int damageDealt;

			internal int damageTaken;

			internal int damageHealed;

			internal int xpEarned;

			internal int goldAccumulated;

			internal int secretsFound;

			internal int totalSecrets;

			internal DungeonGUI owner;

			public LevelCompleteEnumerator(bool isTutorial, int damageDealt, int damageTaken, int damageHealed, int xpEarned, int goldAccumulated, int secretsFound, int totalSecrets, DungeonGUI self_)
			{
				this.isTutorial = isTutorial;
				this.damageDealt = damageDealt;
				this.damageTaken = damageTaken;
				this.damageHealed = damageHealed;
				this.xpEarned = xpEarned;
				this.goldAccumulated = goldAccumulated;
				this.secretsFound = secretsFound;
				this.totalSecrets = totalSecrets;
				owner = self_;
			}

			public override bool MoveNext()
			{
				switch (_state)
				{
				case 1:
					return false;
				case 2:
					ShowLevelCompletePanel();
					YieldDefault(1);
					return false;
				}
				// The scene's background music source is found by object name and switched to the
				// end-level clip, which plays once instead of looping.
				bgMusicObject = GameObject.Find("BG Music");
				bgMusicSource = (AudioSource)bgMusicObject.GetComponent(typeof(AudioSource));
				bgMusicSource.clip = owner.gDM.gameSoundEffects.endLevel;
				bgMusicSource.loop = false;
				bgMusicSource.Play();
				owner.SetMainHUD(false, false, false);
				owner.gDM.PauseGame(true);
				owner.gNextEventButton.Hide(true);
				// After 0.75 s, the next MoveNext opens the summary panel.
				return Yield(2, new WaitForSeconds(0.75f));
			}

			/// <summary>
			/// Brings in the summary panel and picks one of two layouts. The tutorial layout hides
			/// every stat and its label and moves the header to y 0. The normal layout fills in the
			/// stats and moves the header to y 195. Only the header's y changes; x and z keep their
			/// current values.
			/// </summary>
			private void ShowLevelCompletePanel()
			{
				owner.gPauseMenu.BringIn("Level Complete Panel");
				if (isTutorial)
				{
					owner.gLCPDamageDealt.Hide(true);
					owner.gLCPDamageDealtLabel.Hide(true);
					owner.gLCPDamageTaken.Hide(true);
					owner.gLCPDamageTakenLabel.Hide(true);
					owner.gLCPDamageHealed.Hide(true);
					owner.gLCPDamageHealedLabel.Hide(true);
					owner.gLCPXPEarned.Hide(true);
					owner.gLCPXPEarnedLabel.Hide(true);
					owner.gLCPGoldAccrued.Hide(true);
					owner.gLCPGoldAccruedLabel.Hide(true);
					owner.gLCPSecrets.Hide(true);
					owner.gLCPSecretsLabel.Hide(true);
					tutorialHeaderY = 0;
					tutorialHeaderPosition = owner.gLCPHeader.transform.position;
					tutorialHeaderPosition.y = tutorialHeaderY;
					owner.gLCPHeader.transform.position = tutorialHeaderPosition;
					owner.gLCPHeader.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.LEVEL_COMPLETE, 184);
				}
				else
				{
					// Each stat is shown as its bare number, built by adding the int to an empty
					// string. For example, damageDealt 42 gives "42".
					owner.gLCPDamageDealt.Text = RuntimeServices.op_Addition(string.Empty, damageDealt);
					owner.gLCPDamageTaken.Text = RuntimeServices.op_Addition(string.Empty, damageTaken);
					owner.gLCPDamageHealed.Text = RuntimeServices.op_Addition(string.Empty, damageHealed);
					owner.gLCPXPEarned.Text = RuntimeServices.op_Addition(string.Empty, xpEarned);
					owner.gLCPGoldAccrued.Text = RuntimeServices.op_Addition(string.Empty, goldAccumulated);
					// Secrets read as found over total, so 3 and 5 give "3/5".
					owner.gLCPSecrets.Text = RuntimeServices.op_Addition(RuntimeServices.op_Addition(RuntimeServices.op_Addition(string.Empty, secretsFound), "/"), totalSecrets);
					statsHeaderY = 195;
					statsHeaderPosition = owner.gLCPHeader.transform.position;
					statsHeaderPosition.y = statsHeaderY;
					owner.gLCPHeader.transform.position = statsHeaderPosition;
					owner.gLCPHeader.Text = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.LEVEL_COMPLETE, 113);
				}
			}
		}
	}
}
