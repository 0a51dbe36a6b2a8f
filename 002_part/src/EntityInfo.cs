/*
 * Runs one combat entity, player or enemy, on a grid of 10-unit tiles: its health, movement
 * points, attack choice, status effects, knockback, pathing and animation. Awake and Start set up
 * each instance, including a defend attack appended to the attack list, and Update runs each frame
 * through pause handling, idle variations, sinking after death, stepping along a path and
 * finishing attacks. Active status effects live in gCurrentStatus, while gStatusType and
 * gStatusInfo mirror them slot by slot under their status ID, so Start can rebuild them. Path
 * searches run asynchronously: each scan starts a Seeker path, and PathComplete routes the
 * returned points by whichever cache index or seeking flag is active, often starting the next scan
 * itself. Walking uses an iTween path with PathUpdate callbacks, or per-frame FindPoint and Patrol
 * when the manager's bUseAltPathing is set.
 */
using System.Collections;
using UnityScript.Lang;
using UnityEngine;

[System.Serializable]
public class EntityInfo : DynamicInfo
{
	[HideInInspector]
	public GameObject gBlobShadow;
	/// <summary>
	/// Index of the gPathCache entry whose path search is in flight; -1 means no path-cache scan is
	/// running, and PathComplete checks for a value of 0 or more to know the result belongs to that
	/// cache.
	/// </summary>
	[HideInInspector]
	public int gBuildPathCacheIndex = -1;
	/// <summary>
	/// Filled by BuildPathCache with CachedPath entries for empty tiles, or tiles holding a hidden
	/// enemy; gTargetCache below takes tiles that hold some other object.
	/// </summary>
	public Array gPathCache = new Array();
	[HideInInspector]
	public int gBuildTargetCacheIndex = -1;
	public Array gTargetCache = new Array();
	[HideInInspector]
	public GameObject myCollider;
	public bool bEntityHidden;
	public float walkSpeed = 1f;
	/// <summary>
	/// StopPath and Stop put speed back to this value; MoveTowards overrides speed with 30 or 40
	/// while it walks.
	/// </summary>
	protected float defaultSpeed = 20f;
	protected float speed = 20f;
	protected float rotationSpeed = 10f;
	private float pickNextWaypointDistance = 1f;
	private float maxStop = 0.5f;
	protected bool followingPath;
	protected bool makingAttack;
	protected bool finalizingAttack;
	/// <summary>
	/// False while the entity still has to turn toward its target before the attack animation can
	/// start; Update keeps calling RotateTowards until it becomes true.
	/// </summary>
	protected bool facingTarget = true;
	private Vector3 waypointPosition;
	protected Vector3[] points;
	protected int curpoint;
	protected Transform attackTarget;
	protected Transform attackTile;
	public bool IsEnemy = true;
	public int XPValue;
	public entityStats stats;
	public bool IsFlying;
	public attackStats[] attacks;
	/// <summary>
	/// Selects the entry in attacks. The getters handle an index past the end differently: getRange
	/// falls back to (1,1), getCurrentAttack to null and GetAttackAnimString to an empty string.
	/// </summary>
	private int attackIndex = 0;
	public SoundEffects sounds;
	protected PlayerPrefsScript playerPrefsScript;
	/// <summary>
	/// minIdleTimer is the idle time that must pass before idleChangeTimer starts counting down
	/// toward an Idle02 variation; idle1Speed keeps the random Idle01 speed chosen in Awake so that
	/// UnPauseAnimations can restore it.
	/// </summary>
	private float minIdleTimer = 5f;
	private float idleChangeTimer = 1f;
	private float idle1Speed;
	/// <summary>
	/// True while animations run normally. It flips to false the first frame the game is paused, so
	/// PauseAnimations runs once per pause and UnPauseAnimations runs once on resume.
	/// </summary>
	protected bool runOnceWhenPaused = true;
	private UIProgressBar healthBar;
	[HideInInspector]
	public int curMovement;
	public int curHealth;
	/// <summary>
	/// State for the ranged-target search: the candidate list, the index being scanned, and the
	/// best path and target found so far. bSeekingRanged tells PathComplete to send results to
	/// TestPossibleRangedPath.
	/// </summary>
	private Transform[] gRangedTargetList;
	private bool bHasRangedTarget;
	private int nRangedTargetIndex;
	private Vector3[] gRangedPath;
	private Transform gRangedTarget;
	private bool bSeekingRanged;
	[HideInInspector]
	public bool bSeekingBlocked;
	private Transform gBlockedTarget;
	/// <summary>
	/// Tile distance to the target of a charge attack; MakeAttack sets it, InitiateCharge travels
	/// it and GetBonusDamage adds it to damage.
	/// </summary>
	protected int gChargeDistance;
	protected bool bMakingCharge;
	/// <summary>
	/// Holds (-1,-1,-1), the same value as gKnockbackNull, whenever no knockback is in flight;
	/// otherwise it holds the destination of the running knockback tween, so other entities treat
	/// that spot as taken.
	/// </summary>
	private Vector3 gKnockbackTarget = new Vector3(-1, -1, -1);
	private Vector3 gKnockbackNull = new Vector3(-1, -1, -1);
	/// <summary>
	/// List of the active StatusEffect objects. gStatusType and gStatusInfo are indexed by status
	/// ID rather than by list position, and hold (min damage, max damage, turn duration) as the x,
	/// y and z of each Vector3.
	/// </summary>
	protected Array gCurrentStatus = new Array();
	public int[] gStatusType;
	public Vector3[] gStatusInfo;
	[HideInInspector]
	public bool bStunned;
	/// <summary>
	/// Set when an enemy that cannot be seen attacks; the attack then finishes without animation
	/// and IsAttackAnimFinished reports it done at once.
	/// </summary>
	protected bool bHiddenAttack;
	[HideInInspector]
	public bool bHasAttacked;
	[HideInInspector]
	public bool bCanDefend;
	protected GameObject activeProjectile;
	private Transform gTransform_Emitter;
	protected ParticleEmitter[] gGotHitEmitters;
	protected bool bGotHitEmitter;
	private ParticleEmitter[] gBlockEmitters;
	private bool bBlockEmitter;
	private ParticleEmitter gStunEmitter;
	public GameObject walkDust;
	public GameObject impactEffect;
	public TrailRenderer[] slashFX;
	/// <summary>
	/// Slerp factor per frame for RotateTowards, chosen in Start from the target frame rate.
	/// </summary>
	protected float tempTime;
	protected bool bStopMove;
	public GameObject shieldEffect;
	public bool currentlyRotating;
	/// <summary>
	/// Interpolation state for alt pathing: sourcePos is the start of the segment, and timeToTake
	/// is the 0-to-1 blend toward waypointPosition that MoveTowards advances each frame.
	/// </summary>
	private bool isTweening;
	private float timeToTake = 1f;
	private float timeToTake2;
	private Vector3 sourcePos;
	private float speedX;
	private float speedZ;
	/// <summary>
	/// Queue of overhead texts and their colours, kept in step by index; UpdateOverheadParticles
	/// shows at most one entry every 0.6 seconds.
	/// </summary>
	private Array gParticleStrings = new Array();
	private Array gParticleColors = new Array();
	private float gParticleTimer;

	/// <summary>
	/// Only sets the gizmo colour, blue for non-enemies and red for enemies at 0.8 alpha; nothing
	/// is drawn here.
	/// </summary>
	public virtual void OnDrawGizmos()
	{
		Color color = !IsEnemy ? Color.blue : Color.red;
		color.a = 0.8f;
		Gizmos.color = color;
	}

	/// <summary>
	/// Freezes every animation state by setting its speed to 0 instead of stopping it, so each clip
	/// keeps its current time and resumes from there.
	/// </summary>
	public virtual void PauseAnimations()
	{
		foreach (AnimationState item in animation)
		{
			item.speed = 0f;
		}
	}

	/// <summary>
	/// Sets every state back to speed 1, then restores the two clips that do not run at 1: Idle01
	/// at its random speed from Awake and Walk at walkSpeed.
	/// </summary>
	public virtual void UnPauseAnimations()
	{
		foreach (AnimationState item in animation)
		{
			item.speed = 1f;
		}
		animation["Idle01"].speed = idle1Speed;
		animation["Walk"].speed = walkSpeed;
	}

	/// <summary>
	/// Allocates 23 slots indexed by status ID. Zero type and a zero vector mark an empty slot,
	/// which is also what RemoveStatusEffect writes back.
	/// </summary>
	public virtual void AllocateStatusArrays()
	{
		gStatusType = new int[23];
		gStatusInfo = new Vector3[23];
		for (int statusIndex = 0; statusIndex < 23; statusIndex++)
		{
			gStatusType[statusIndex] = 0;
			gStatusInfo[statusIndex] = new Vector3(0f, 0f, 0f);
		}
	}

	/// <summary>
	/// AddDefenseAbility runs first so the attack list already has its defend entry; the status
	/// arrays are allocated fresh here, and Start later replays whatever they hold by then.
	/// </summary>
	public virtual void Awake()
	{
		AddDefenseAbility();
		gameObject.SetActiveRecursively(true);
		AllocateStatusArrays();
		myCollider = transform.Find("Collider").gameObject;
		curMovement = stats.movement;
		// A health of 0 counts as unset and is filled to the maximum, so any nonzero value already
		// set on the component survives.
		if (curHealth == 0)
		{
			curHealth = stats.healthMax;
		}
		waypointPosition = transform.position;
		followingPath = false;
		if (animation)
		{
			// A random start time and a random speed between 0.4 and 1 keep the idle loops of many
			// entities out of step; the speed is kept in idle1Speed.
			animation["Idle01"].normalizedTime = UnityEngine.Random.value;
			animation["Idle01"].speed = UnityEngine.Random.Range(0.4f, 1f);
			idle1Speed = animation["Idle01"].speed;
			// The first idle variation comes 1 to 5 seconds after minIdleTimer runs out.
			idleChangeTimer = UnityEngine.Random.Range(1f, 5f);
			animation["Walk"].speed = walkSpeed;
		}
		// The same transform variable is reused to look up three child emitters in turn; each
		// lookup sets a flag or field only when the child exists.
		gTransform_Emitter = transform.Find("Got Hit Emitter");
		gGotHitEmitters = new ParticleEmitter[2];
		if (gTransform_Emitter)
		{
			bGotHitEmitter = true;
			// Every ParticleEmitter under the child goes into a two-slot array; TakeDamage calls
			// Emit on each slot when a hit lands.
			Component[] emitterComponents = gTransform_Emitter.GetComponentsInChildren(typeof(ParticleEmitter));
			int emitterIndex = 0;
			for (int componentIndex = 0; componentIndex < emitterComponents.Length; componentIndex++)
			{
				ParticleEmitter particleEmitter = emitterComponents[componentIndex].GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
				gGotHitEmitters[emitterIndex] = particleEmitter;
				emitterIndex++;
			}
		}
		gTransform_Emitter = transform.Find("Block Emitter");
		gBlockEmitters = new ParticleEmitter[2];
		if (gTransform_Emitter)
		{
			bBlockEmitter = true;
			Component[] emitterComponents = gTransform_Emitter.GetComponentsInChildren(typeof(ParticleEmitter));
			int emitterIndex = 0;
			for (int componentIndex = 0; componentIndex < emitterComponents.Length; componentIndex++)
			{
				ParticleEmitter particleEmitter = emitterComponents[componentIndex].GetComponent(typeof(ParticleEmitter)) as ParticleEmitter;
				gBlockEmitters[emitterIndex] = particleEmitter;
				emitterIndex++;
			}
		}
		gTransform_Emitter = transform.Find("Stun Emitter");
		if (gTransform_Emitter)
		{
			// The stun emitter starts off. Applying STUN turns it on, and removing the last STUN
			// turns it off again.
			gStunEmitter = (ParticleEmitter)gTransform_Emitter.GetComponentInChildren(typeof(ParticleEmitter));
			gStunEmitter.emit = false;
		}
		// All trail renderers start inactive; ToggleTrailRenderers turns them on during an attack
		// swing and IsAttackAnimFinished turns them off.
		Component[] trailComponents = gameObject.GetComponentsInChildren(typeof(TrailRenderer));
		if (trailComponents != null)
		{
			slashFX = new TrailRenderer[trailComponents.Length];
			for (int trailIndex = 0; trailIndex < trailComponents.Length; trailIndex++)
			{
				slashFX[trailIndex] = (TrailRenderer)trailComponents[trailIndex];
				slashFX[trailIndex].gameObject.active = false;
			}
		}
		// This search covers the whole scene, not only this entity's children, so every entity's
		// Awake hides the renderers of every object tagged DisableInitially.
		GameObject[] hiddenObjects = GameObject.FindGameObjectsWithTag("DisableInitially");
		for (int objectIndex = 0; objectIndex < hiddenObjects.Length; objectIndex++)
		{
			Component[] renderers = hiddenObjects[objectIndex].GetComponentsInChildren(typeof(Renderer));
			foreach (Component rendererComponent in renderers)
			{
				((Renderer)rendererComponent).enabled = false;
			}
		}
	}

	/// <summary>
	/// tempTime is 0.04 at a 60 fps target and 0.06 otherwise. With rotationSpeed 10 and timeScale
	/// 1, RotateTowards then moves 40% or 60% of the way toward its target each frame.
	/// </summary>
	public virtual void Start()
	{
		if (Application.targetFrameRate == 60)
		{
			tempTime = 0.04f;
		}
		else
		{
			tempTime = 0.06f;
		}
		// The health bar may be missing; UpdateHealthBar skips its work when it is.
		healthBar = (UIProgressBar)GetComponentInChildren(typeof(UIProgressBar));
		UpdateHealthBar();
		Transform shadowBlob = transform.Find("ShadowBlob");
		// The shadow object is looked up first as a direct child, then under the biped footsteps
		// bone; it is hidden when the bBlobShadows preference is off.
		if (!shadowBlob)
		{
			shadowBlob = transform.Find("Bip01/Bip01 Footsteps/ShadowBlob");
		}
		if (shadowBlob)
		{
			gBlobShadow = shadowBlob.gameObject;
			if (!PlayerPrefsScript.GetBool("bBlobShadows"))
			{
				gBlobShadow.SetActiveRecursively(false);
			}
		}
		// Rebuilds a StatusEffect from each filled slot, using the slot index as status ID, a 100%
		// hit chance and x, y, z as min, max and duration. Passing false for displayStatus applies
		// it without overhead text or log messages.
		for (int statusIndex = 0; statusIndex < gStatusType.Length; statusIndex++)
		{
			StatusEffect statusEffect = new StatusEffect();
			statusEffect.statusID = statusIndex;
			statusEffect.hitChance = 100;
			statusEffect.statusType = (statusEffects)gStatusType[statusIndex];
			statusEffect.minDamage = (int)gStatusInfo[statusIndex].x;
			statusEffect.maxDamage = (int)gStatusInfo[statusIndex].y;
			statusEffect.turnDuration = (int)gStatusInfo[statusIndex].z;
			if (statusEffect.statusType != statusEffects.NONE)
			{
				AddStatusEffect(statusEffect, null, false);
			}
		}
	}

	/// <summary>
	/// Only entities whose animation has an InitDefend clip get a defend ability. It is appended as
	/// the last attack, so getNumAttacks() - 1 is its index, which StopPath and Stop rely on for an
	/// automatic defend.
	/// </summary>
	public virtual void AddDefenseAbility()
	{
		bCanDefend = false;
		if (animation["InitDefend"])
		{
			bCanDefend = true;
			// The attacks array is copied into a dynamic Array so one entry can be pushed, then
			// converted back into a typed array.
			Array attackList = new Array(attacks);
			attackStats defendAttack = new attackStats();
			defendAttack.attackName = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.SKILLTABLE1, 56);
			defendAttack.attackNameID = 56;
			defendAttack.attackTypeDescription = string.Empty;
			defendAttack.attackDescription = DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.SKILLTABLE1, 57);
			defendAttack.attackDescriptionID = 57;
			defendAttack.attackColor = Color.blue;
			defendAttack.attackRangeMin = 1;
			defendAttack.attackRangeMax = 1;
			defendAttack.attackAccuracy = 100;
			defendAttack.damageMin = 0;
			defendAttack.damageMax = 0;
			defendAttack.iconIndex = 20;
			defendAttack.attackAnim = animation["InitDefend"].clip;
			defendAttack.healing = true;
			defendAttack.attackShape = AttackShapes.Self;
			defendAttack.statusEffect = new StatusEffect();
			// The defend effect uses status ID 18, which HasDefendStatus, RemoveDefendStatus and
			// GetCurrentFlaskEffect(3) look for; AddStatusEffect rewrites its min and max when it
			// is applied.
			defendAttack.statusEffect.statusID = 18;
			defendAttack.statusEffect.statusType = statusEffects.DEFEND;
			defendAttack.statusEffect.hitChance = 100;
			defendAttack.statusEffect.minDamage = 2;
			defendAttack.statusEffect.maxDamage = 2;
			defendAttack.statusEffect.turnDuration = 2;
			attackList.Push(defendAttack);
			attacks = (attackStats[])attackList.ToBuiltin(typeof(attackStats));
			// An empty clip is appended to attackSound so that it stays index-aligned with
			// attacks; PlayAttackSound looks up sounds by the attack index.
			Array soundList = new Array(sounds.attackSound);
			soundList.Push(new AudioClip());
			sounds.attackSound = (AudioClip[])soundList.ToBuiltin(typeof(AudioClip));
		}
	}

	/// <summary>
	/// Without a manager the entity does nothing. gPauseGame freezes the animations, while
	/// GetDMPaused makes Update return early without touching them.
	/// </summary>
	public virtual void Update()
	{
		if (!gDM)
		{
			return;
		}
		if (gDM.gPauseGame)
		{
			if (runOnceWhenPaused)
			{
				runOnceWhenPaused = false;
				PauseAnimations();
			}
		}
		else
		{
			if (gDM.GetDMPaused())
			{
				return;
			}
			UpdateOverheadParticles();
			if (!runOnceWhenPaused)
			{
				runOnceWhenPaused = true;
				UnPauseAnimations();
			}
			// Idle timing: minIdleTimer counts down only while Idle01 plays, and after it reaches
			// 0 idleChangeTimer counts down. For example, with a roll of 3 the entity plays Idle02
			// after 5 + 3 = 8 seconds of Idle01, then the timers reset to 5 seconds and a new 1 to
			// 5 second roll.
			if (animation.IsPlaying("Idle01"))
			{
				minIdleTimer -= Time.deltaTime;
			}
			if (animation.IsPlaying("Idle01") && !(minIdleTimer > 0f))
			{
				idleChangeTimer -= Time.deltaTime;
				if (!(idleChangeTimer > 0f))
				{
					minIdleTimer = 5f;
					idleChangeTimer = UnityEngine.Random.Range(1f, 5f);
					animation.CrossFadeQueued("Idle02");
					animation.PlayQueued("Idle01");
				}
			}
			// A dead entity plays Die. Once 80% of the clip has played it sinks at 3 units per
			// second, and when Die is no longer playing or the object is inactive, DisableEntity
			// removes it from play.
			if (curHealth == 0)
			{
				if (animation.IsPlaying("Die") && gameObject.active)
				{
					Vector3 downDirection = default(Vector3);
					if (!(animation["Die"].normalizedTime < 0.8f))
					{
						downDirection = transform.TransformDirection(-Vector3.up);
						transform.Translate(downDirection * 3f * Time.deltaTime);
					}
				}
				else
				{
					DisableEntity();
				}
			}
			else if (followingPath)
			{
				if (gDM.bUseAltPathing)
				{
					FindPoint(curpoint);
					Patrol();
				}
			}
			else if (makingAttack && !facingTarget)
			{
				RotateTowards(gDM.GetSelected().position);
			}
			else if (IsAttackAnimFinished())
			{
				bool markAttacked = true;
				if (animation.IsPlaying("InitDefend") && !IsEnemy)
				{
					markAttacked = false;
				}
				bHiddenAttack = false;
				if (activeProjectile == null)
				{
					if (markAttacked)
					{
						SetAttacked();
					}
					if (!gDM.bPlayerTurn)
					{
						StartCoroutine_Auto(WaitForASecond());
					}
				}
			}
			// Ranged attacks finish here instead: once the attack animation has stopped and the
			// projectile reports arrival, the projectile is destroyed, the attack is marked spent
			// and, on the enemy turn, the next entity gets control.
			if (activeProjectile && !IsAttackAnimPlaying() && ((ProjectileBehavior)activeProjectile.GetComponent(typeof(ProjectileBehavior))).DestinationReached())
			{
				UnityEngine.Object.DestroyImmediate(activeProjectile);
				activeProjectile = null;
				SetAttacked();
				finalizingAttack = false;
				if (!gDM.bPlayerTurn)
				{
					StartCoroutine_Auto(WaitForASecond());
				}
			}
		}
	}

	/// <summary>
	/// The order matters: the manager kills the entity, moves selection on if this was the active
	/// entity, and cleans its lists before the object goes inactive. It then rebuilds move tiles on
	/// the player turn, releases the input block set by TakeDamage, and clears bWaitForDeath so
	/// that WaitForASecond can continue.
	/// </summary>
	public virtual void DisableEntity()
	{
		gDM.KillEntity(transform);
		if (gDM.GetEntity() == transform)
		{
			gDM.cycleEntity(true);
		}
		gDM.CleanEntityFromLists(transform);
		gameObject.SetActive(false);
		if (gDM.bPlayerTurn)
		{
			gDM.CreateMoveTileCache();
		}
		gDM.SetBlockInput(false);
		gDM.CheckEnemySight(true);
		gDM.bWaitForDeath = false;
	}

	/// <summary>
	/// Shows health as a fraction of getHealthMax, which includes any flask type 5 bonus. A living
	/// entity never shows less than 0.1, so 3 of 50 (0.06) displays as 0.1, while 0 health displays
	/// as 0.
	/// </summary>
	public virtual void UpdateHealthBar()
	{
		if (healthBar)
		{
			healthBar.Value = curHealth * 1f / (getHealthMax() * 1f);
			if (!(healthBar.Value >= 0.1f) && curHealth > 0)
			{
				healthBar.Value = 0.1f;
			}
		}
	}

	/// <summary>
	/// Waits half a second, then polls every 0.1 seconds until no death is pending, and only then
	/// cycles to the next entity.
	/// </summary>
	public virtual IEnumerator WaitForASecond()
	{
		yield return new WaitForSeconds(0.5f);
		while (gDM.bWaitForDeath)
		{
			yield return new WaitForSeconds(0.1f);
		}
		gDM.cycleEntity(true);
	}

	/// <summary>
	/// Finished when finalizing has begun and the attack animation has stopped, or when the entity
	/// is not a visible enemy, which includes every entity without EnemyBehavior. A hidden attack
	/// counts as finished at once. Trails go off and finalizingAttack is cleared, so one finalize
	/// reports true only once.
	/// </summary>
	public virtual bool IsAttackAnimFinished()
	{
		EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
		if (((!IsAttackAnimPlaying() || !enemyBehavior || !enemyBehavior.bEnemyVisible) && finalizingAttack) || bHiddenAttack)
		{
			ToggleTrailRenderers(false, getCurrentAttack().trailRenderer);
			finalizingAttack = false;
			return true;
		}
		return false;
	}

	public virtual bool IsAttackAnimPlaying()
	{
		string aName = GetAttackAnimString(getCurrentAttackIndex());
		return animation.IsPlaying(aName);
	}

	public virtual bool IsAnimPlaying(string animName)
	{
		return animation.IsPlaying(animName);
	}

	/// <summary>
	/// Uses the clip name of the attack's animation, "Attack" when none is set, and an empty string
	/// when the index is past the end of attacks.
	/// </summary>
	public virtual string GetAttackAnimString(int attackIndex)
	{
		string result;
		if (attackIndex >= attacks.Length)
		{
			result = string.Empty;
		}
		else
		{
			attackStats attack = attacks[attackIndex];
			string text = "Attack";
			if (attack.attackAnim)
			{
				text = attack.attackAnim.name;
			}
			result = text;
		}
		return result;
	}

	/// <summary>
	/// Overload that always shows the overhead text and log message.
	/// </summary>
	public virtual void AddStatusEffect(StatusEffect effect, EntityInfo sourceScript)
	{
		AddStatusEffect(effect, sourceScript, true);
	}

	/// <summary>
	/// Effects are keyed by status ID: if an effect with the same ID is already active, the new one
	/// is ignored and its duration is not refreshed. GOLDSTEAL and RESTOREATTACK only show their
	/// text, which happens even for a duplicate; neither is stored.
	/// </summary>
	public virtual void AddStatusEffect(StatusEffect effect, EntityInfo sourceScript, bool displayStatus)
	{
		bool hasEffect = false;
		int statusID = effect.statusID;
		statusEffects statusType = effect.statusType;
		Vector3 statusInfo = new Vector3(effect.minDamage, effect.maxDamage, effect.turnDuration);
		hasEffect = HasEffect(effect);
		if (statusType == statusEffects.GOLDSTEAL)
		{
			AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 38), new Color(255f, 177f, 0f));
		}
		else if (statusType == statusEffects.RESTOREATTACK)
		{
			AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 39), new Color(0f, 0f, 255f));
		}
		if (!hasEffect)
		{
			switch (statusType)
			{
			case statusEffects.FIRE:
			case statusEffects.ICE:
			case statusEffects.POISON:
			case statusEffects.STUN:
			case statusEffects.SHIELD:
			case statusEffects.FLASK:
			case statusEffects.DEFEND:
			case statusEffects.MOVEBOOST:
			case statusEffects.ATTACKBOOST:
				// A shield with no set duration rolls one between min and max and rounds it; for
				// example min 3 and max 7 may give 5. The shield's turnDuration then works as the
				// damage pool that ModifyDamage draws down.
				if (statusType == statusEffects.SHIELD && statusInfo.z == 0f)
				{
					effect.turnDuration = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(statusInfo.x, statusInfo.y)));
					statusInfo.z = effect.turnDuration;
					if (sourceScript)
					{
						gDM.myGUI.AddShieldMessage(sourceScript.stats.entityName, stats.entityName, (int)statusInfo.z);
					}
				}
				else if ((statusType == statusEffects.FLASK && statusInfo.x == 4f) || statusType == statusEffects.MOVEBOOST)
				{
					curMovement += (int)statusInfo.y;
				}
				else if (statusType == statusEffects.ICE)
				{
					curMovement -= 2;
					if (curMovement < 0)
					{
						curMovement = 0;
					}
				}
				else if (statusType == statusEffects.FLASK && statusInfo.x == 5f)
				{
					curHealth += (int)statusInfo.y;
				}
				else if (statusType == statusEffects.STUN)
				{
					SetStunned(true);
					gStunEmitter.emit = true;
				}
				else if (statusType == statusEffects.DEFEND)
				{
					int defenseBonusType = 3;
					effect.minDamage = defenseBonusType;
					effect.maxDamage = 2;
					statusInfo.x = defenseBonusType;
					statusInfo.y = 2f;
				}
				// Stored in the list and mirrored into the ID-indexed arrays, so that the arrays
				// match gCurrentStatus.
				gCurrentStatus.Push(effect);
				gStatusType[statusID] = (int)statusType;
				gStatusInfo[statusID] = statusInfo;
				// Only poison, fire, ice and stun get overhead text, but every stored effect gets
				// a log message when display is on.
				if (displayStatus)
				{
					switch (statusType)
					{
					case statusEffects.POISON:
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 40), new Color(195f, 0f, 251f));
						break;
					case statusEffects.FIRE:
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 41), new Color(255f, 177f, 0f));
						break;
					case statusEffects.ICE:
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 42), new Color(0f, 0f, 255f));
						break;
					case statusEffects.STUN:
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 43), new Color(255f, 255f, 255f));
						break;
					}
					gDM.myGUI.AddApplyStatusMessage(stats.entityName, statusType);
				}
				break;
			default:
				// Effects below are applied at once and never stored. Knockback pushes this entity
				// away from the source's tile by turnDuration tiles, and needs a source that
				// stands on a tile.
				if (statusType == statusEffects.KNOCKBACK)
				{
					if (sourceScript)
					{
						Transform tile = sourceScript.GetTile();
						if (tile)
						{
							KnockbackFrom(new Vector3(tile.position.x, 0f, tile.position.z), effect.turnDuration);
						}
					}
				}
				else if (statusType == statusEffects.CURE)
				{
					int statusIndex = 0;
					int removedCount = 0;
					while (HasStatusEffect() && removedCount < effect.turnDuration)
					{
						// Random.Range with integer bounds excludes the upper bound, so the index
						// lies in 0 to length - 1.
						statusIndex = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, gCurrentStatus.length)));
						for (statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType; statusType == statusEffects.SHIELD || statusType == statusEffects.FLASK || statusType == statusEffects.DEFEND || statusType == statusEffects.MOVEBOOST || statusType == statusEffects.ATTACKBOOST; statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType)
						{
							statusIndex = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(0, gCurrentStatus.length)));
						}
						RemoveStatusEffect(statusIndex);
						removedCount++;
					}
					if (removedCount > 0)
					{
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 44), Color.white);
						gDM.myGUI.AddCureMessage(sourceScript.stats.entityName, stats.entityName, removedCount);
					}
				}
				else if (statusType == statusEffects.UNSTUN)
				{
					AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 45), Color.white);
					gDM.myGUI.AddMessage(stats.entityName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 46));
					for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
					{
						statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
						if (statusType == statusEffects.STUN)
						{
							RemoveStatusEffect(statusIndex);
						}
					}
					SetStunned(false);
				}
				else if (statusType == statusEffects.THAW)
				{
					AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 47), Color.white);
					gDM.myGUI.AddMessage(stats.entityName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 48));
					for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
					{
						statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
						if (statusType == statusEffects.ICE)
						{
							RemoveStatusEffect(statusIndex);
						}
					}
				}
				else if (statusType == statusEffects.DOUSE)
				{
					AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 49), Color.white);
					gDM.myGUI.AddMessage(stats.entityName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 50));
					for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
					{
						statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
						if (statusType == statusEffects.FIRE)
						{
							RemoveStatusEffect(statusIndex);
						}
					}
				}
				else if (statusType == statusEffects.ANTIDOTE)
				{
					AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 51), Color.white);
					gDM.myGUI.AddMessage(stats.entityName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 52));
					for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
					{
						statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
						if (statusType == statusEffects.POISON)
						{
							RemoveStatusEffect(statusIndex);
						}
					}
				}
				else if (statusType == statusEffects.TAUNT)
				{
					EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
					if (enemyBehavior && sourceScript)
					{
						AddOverheadParticle(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 53), Color.white);
						enemyBehavior.SetTauntTarget(sourceScript.transform, effect.turnDuration);
					}
				}
				break;
			}
		}
	}

	/// <summary>
	/// Matches on status ID, not on type, so two effects of one type with different IDs can be
	/// active together.
	/// </summary>
	public virtual bool HasEffect(StatusEffect effect)
	{
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			if (((StatusEffect)gCurrentStatus[statusIndex]).statusID == effect.statusID)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Returns a fixed 2 when any effect of the type is active, not a count. Callers use it as a
	/// flat penalty: ICE on movement and FIRE on defense.
	/// </summary>
	public virtual int GetEffectOfType(statusEffects statusType)
	{
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			if (((StatusEffect)gCurrentStatus[statusIndex]).statusType == statusType)
			{
				return 2;
			}
		}
		return 0;
	}

	/// <summary>
	/// Returns the max value of the first active status ID 17 entry whose min value equals
	/// flaskType; for type 3 the defend entry (ID 18) also counts. For example, defend stored as
	/// min 3, max 2 makes GetCurrentFlaskEffect(3) return 2.
	/// </summary>
	public virtual int GetCurrentFlaskEffect(int flaskType)
	{
		int flaskStatusID = 17;
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			StatusEffect statusEffect = (StatusEffect)gCurrentStatus[statusIndex];
			if (statusEffect.statusID == flaskStatusID || (flaskType == 3 && statusEffect.statusID == 18))
			{
				if (statusEffect.minDamage == flaskType)
				{
					return statusEffect.maxDamage;
				}
			}
		}
		return 0;
	}

	/// <summary>
	/// Same lookup for status ID 1, with min as the buff type and max as the amount; 0 when none
	/// matches.
	/// </summary>
	public virtual int GetCurrentBuffEffect(int buffType)
	{
		int buffStatusID = 1;
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			StatusEffect statusEffect = (StatusEffect)gCurrentStatus[statusIndex];
			if (statusEffect.statusID == buffStatusID && statusEffect.minDamage == buffType)
			{
				return statusEffect.maxDamage;
			}
		}
		return 0;
	}

	/// <summary>
	/// Reports the min value of the first status ID 17 entry as the potion type, and -1 when none
	/// is active.
	/// </summary>
	public virtual PotionTypes GetCurrentFlaskType()
	{
		int flaskStatusID = 17;
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			StatusEffect statusEffect = (StatusEffect)gCurrentStatus[statusIndex];
			if (statusEffect.statusID == flaskStatusID)
			{
				return (PotionTypes)statusEffect.minDamage;
			}
		}
		return (PotionTypes)(-1);
	}

	/// <summary>
	/// Picks the push direction from the source to this entity and snaps it to one of eight compass
	/// directions. The angle is measured from +z and mirrored to 0 to 360 when x is negative; a
	/// snapped 0 or 360 falls to the default +z. Example: direction (0.6,0,0.8) is about 37
	/// degrees, which snaps to 45 and so pushes diagonally.
	/// </summary>
	public virtual void KnockbackFrom(Vector3 sourcePos, int numTiles)
	{
		Vector3 currentPosition = new Vector3(transform.position.x, 0f, transform.position.z);
		float diagonal = 0.707167f;
		Vector3 direction = (currentPosition - sourcePos).normalized;
		float angle = Vector3.Angle(direction, Vector3.forward);
		if (!(direction.x >= 0f))
		{
			angle = 360f - angle;
		}
		// Rounds to the nearest multiple of 45, so 22.4 becomes 0 and 22.6 becomes 45.
		int snappedAngle = UnityBuiltins.parseInt(Mathf.Round(Mathf.Round(angle / 45f) * 45f));
		if (snappedAngle == 45)
		{
			direction = new Vector3(diagonal, 0f, diagonal);
		}
		else if (snappedAngle == 90)
		{
			direction = new Vector3(1f, 0f, 0f);
		}
		else if (snappedAngle == 135)
		{
			direction = new Vector3(diagonal, 0f, 0f - diagonal);
		}
		else if (snappedAngle == 180)
		{
			direction = new Vector3(0f, 0f, -1f);
		}
		else if (snappedAngle == 225)
		{
			direction = new Vector3(0f - diagonal, 0f, 0f - diagonal);
		}
		else if (snappedAngle == 270)
		{
			direction = new Vector3(-1f, 0f, 0f);
		}
		else if (snappedAngle == 315)
		{
			direction = new Vector3(0f - diagonal, 0f, diagonal);
		}
		else
		{
			direction = new Vector3(0f, 0f, 1f);
		}
		// Tiles are 10 units apart. A diagonal step is sqrt(200), about 14.14, along a direction
		// of length about 1, so each diagonal step moves 10 units on both x and z.
		float stepLength = 10f;
		if (direction.x != 0f && direction.z != 0f)
		{
			stepLength = Mathf.Sqrt(stepLength * stepLength * 2f);
		}
		Vector3 destination = transform.position;
		float moveTime = 0.5f;
		bool moved = false;
		// Moves one tile at a time and stops at the first blocked tile, keeping the tiles already
		// gained. A tile is blocked when any player or enemy is headed there by knockback, stands
		// there with no knockback in flight, or when CheckNodeAtPosition rejects it.
		for (int tileIndex = 0; tileIndex < numTiles; tileIndex++)
		{
			Vector3 nextPosition = destination + direction * stepLength;
			bool occupied = false;
			Transform[] entityList = gDM.GetPlayerList();
			EntityInfo entityInfo = null;
			for (int entityIndex = 0; entityIndex < entityList.Length; entityIndex++)
			{
				entityInfo = (EntityInfo)entityList[entityIndex].GetComponent(typeof(EntityInfo));
				if (entityInfo)
				{
					Vector3 knockbackTarget = entityInfo.GetKnockbackTarget();
					if ((knockbackTarget != gKnockbackNull && knockbackTarget == nextPosition) || (knockbackTarget == gKnockbackNull && entityInfo.GetTile().position == nextPosition))
					{
						occupied = true;
						break;
					}
				}
			}
			if (!occupied)
			{
				entityList = gDM.GetEnemyList();
				for (int entityIndex = 0; entityIndex < entityList.Length; entityIndex++)
				{
					entityInfo = (EntityInfo)entityList[entityIndex].GetComponent(typeof(EntityInfo));
					if (entityInfo)
					{
						Vector3 knockbackTarget = entityInfo.GetKnockbackTarget();
						if ((knockbackTarget != gKnockbackNull && knockbackTarget == nextPosition) || (knockbackTarget == gKnockbackNull && entityInfo.GetTile().position == nextPosition))
						{
							occupied = true;
							break;
						}
					}
				}
			}
			if (!occupied && gDM.CheckNodeAtPosition(nextPosition, 4))
			{
				destination = nextPosition;
				moved = true;
				continue;
			}
			break;
		}
		if (moved)
		{
			// Tweens linearly over 0.5 seconds and records the destination so other knockbacks
			// resolved before it lands see the tile as taken. A living entity frees the node of
			// its old tile; FinishKnockback later blocks the new one.
			iTween.MoveTo(gameObject, iTween.Hash("position", destination, "time", moveTime, "easeType", iTween.EaseType.linear, "onComplete", "FinishKnockback"));
			gKnockbackTarget = destination;
			if (curHealth > 0)
			{
				gDM.EnableNodeAtPosition(GetTile().position, true, 4, this);
			}
		}
	}

	/// <summary>
	/// Called when the knockback tween completes. It commits the new grid position and clears the
	/// in-flight target. The landing node is blocked unless this is the manager's active entity.
	/// </summary>
	public virtual void FinishKnockback()
	{
		if (curHealth > 0)
		{
			setPosition(transform.position);
		}
		gKnockbackTarget = gKnockbackNull;
		if (curHealth > 0 && transform != gDM.GetEntity())
		{
			gDM.EnableNodeAtPosition(GetTile().position, false, 4, this);
		}
	}

	public virtual Vector3 GetKnockbackTarget()
	{
		return gKnockbackTarget;
	}

	/// <summary>
	/// True when any active effect is harmful, meaning anything other than shield, flask, defend,
	/// move boost or attack boost.
	/// </summary>
	public virtual bool HasStatusEffect()
	{
		statusEffects statusType = default(statusEffects);
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
			switch (statusType)
			{
			case statusEffects.SHIELD:
			case statusEffects.FLASK:
			case statusEffects.DEFEND:
			case statusEffects.MOVEBOOST:
			case statusEffects.ATTACKBOOST:
				continue;
			default:
				return true;
			}
		}
		return false;
	}

	public virtual int GetNegativeStatusCount()
	{
		int negativeCount = 0;
		statusEffects statusType = default(statusEffects);
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
			switch (statusType)
			{
			case statusEffects.SHIELD:
			case statusEffects.FLASK:
			case statusEffects.DEFEND:
			case statusEffects.MOVEBOOST:
			case statusEffects.ATTACKBOOST:
				continue;
			default:
				negativeCount++;
				continue;
			}
		}
		return negativeCount;
	}

	public virtual Array GetCurrentStatus()
	{
		return gCurrentStatus;
	}

	/// <summary>
	/// Shields keep their remaining absorb pool in turnDuration, so this sums the pool of all
	/// active shields.
	/// </summary>
	public virtual int GetCurrentShieldAmount()
	{
		int shieldAmount = 0;
		statusEffects statusType = default(statusEffects);
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
			if (statusType == statusEffects.SHIELD)
			{
				shieldAmount += ((StatusEffect)gCurrentStatus[statusIndex]).turnDuration;
			}
		}
		return shieldAmount;
	}

	/// <summary>
	/// Shield and defend do not expire with turns here. Every other effect loses one turn, the
	/// mirrored z follows, and the effect is removed at 0 or below. EndTurn calls this from the end
	/// of the list backward so removals do not skip entries.
	/// </summary>
	public virtual void DecrementStatusDuration(int statusIndex)
	{
		switch (((StatusEffect)gCurrentStatus[statusIndex]).statusType)
		{
		case statusEffects.SHIELD:
		case statusEffects.DEFEND:
			break;
		default:
		{
			StatusEffect statusEffect = gCurrentStatus[statusIndex] as StatusEffect;
			int turnDuration = statusEffect.turnDuration - 1;
			statusEffect.turnDuration = turnDuration;
			int statusID = statusEffect.statusID;
			gStatusInfo[statusID].z = turnDuration;
			if (statusEffect.turnDuration <= 0)
			{
				RemoveStatusEffect(statusIndex);
			}
			break;
		}
		}
	}

	public virtual bool HasDefendStatus()
	{
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			StatusEffect statusEffect = (StatusEffect)gCurrentStatus[statusIndex];
			if (statusEffect.statusID == 18)
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Removes only the first entry with status ID 18 and stops.
	/// </summary>
	public virtual void RemoveDefendStatus()
	{
		for (int statusIndex = 0; statusIndex < gCurrentStatus.length; statusIndex++)
		{
			StatusEffect statusEffect = (StatusEffect)gCurrentStatus[statusIndex];
			if (statusEffect.statusID == 18)
			{
				RemoveStatusEffect(statusIndex);
				break;
			}
		}
	}

	public virtual void RemoveAllStatusEffects()
	{
		for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
		{
			RemoveStatusEffect(statusIndex);
		}
	}

	/// <summary>
	/// Undoes the side effects of an effect before dropping it from the list and from its ID slot,
	/// then rebuilds the move tile cache.
	/// </summary>
	public virtual void RemoveStatusEffect(int statusIndex)
	{
		statusEffects statusType = (gCurrentStatus[statusIndex] as StatusEffect).statusType;
		int statusID = (gCurrentStatus[statusIndex] as StatusEffect).statusID;
		// Counts every STUN entry, including the one being removed, so a count of 1 means this is
		// the last stun. Only then do the emitter, stun flag and attack flag reset. Movement
		// becomes base + flask type 4 - ice penalty; for example 4 + 2 - 2 = 4.
		if (statusType == statusEffects.STUN)
		{
			int stunCount = 0;
			for (int i = 0; i < gCurrentStatus.length; i++)
			{
				statusType = (gCurrentStatus[i] as StatusEffect).statusType;
				if (statusType == statusEffects.STUN)
				{
					stunCount++;
				}
			}
			if (stunCount == 1)
			{
				gStunEmitter.emit = false;
				bStunned = false;
				bHasAttacked = false;
				curMovement = stats.movement + GetCurrentFlaskEffect(4) - GetEffectOfType(statusEffects.ICE);
				gDM.ClearSelection();
			}
		}
		else if (statusType == statusEffects.ICE)
		{
			// Removing ice resets movement to the base stat, which drops any movement bonus added
			// earlier this turn.
			Debug.Log("RemovingStatusEffects() ICE : " + gameObject.name + ", curMovement: " + curMovement + ", stats.movement: " + stats.movement);
			curMovement = stats.movement;
			Debug.Log("curMovement after: " + curMovement);
		}
		gCurrentStatus.RemoveAt(statusIndex);
		gStatusType[statusID] = 0;
		gStatusInfo[statusID] = new Vector3(0f, 0f, 0f);
		gDM.CreateMoveTileCache();
	}

	public virtual bool IsStunned()
	{
		return bStunned;
	}

	/// <summary>
	/// Stunning zeroes movement and marks the attack spent. Unstunning only clears the flag;
	/// movement is restored by RemoveStatusEffect or EndTurn.
	/// </summary>
	public virtual void SetStunned(bool stunned)
	{
		bStunned = stunned;
		if (bStunned)
		{
			curMovement = 0;
			bHasAttacked = true;
			if (gDM.bPlayerTurn && !IsEnemy)
			{
				gDM.ClearSelection();
			}
		}
	}

	/// <summary>
	/// Attacks with a max range above 1 that have a projectile only spawn it here; their damage
	/// step and Update cleanup wait for the projectile to arrive. Other attacks shake the camera if
	/// set, spawn the activation effect and apply the hit through the manager right away.
	/// </summary>
	public virtual void FinalizeAttack()
	{
		if (attacks[attackIndex].attackRangeMax > 1 && attacks[attackIndex].projectile)
		{
			SpawnProjectile();
		}
		else if (gDM)
		{
			attackStats currentAttack = getCurrentAttack();
			if (currentAttack.shakeCam)
			{
				gDM.ShakeCamera(1f);
			}
			if (currentAttack.activateEffect)
			{
				// Effect prefabs that carry a ManualEffect are not spawned here;
				// ActivateManualEffect runs those instead. Others are instantiated at the entity
				// and parented to it so they follow it.
				ManualEffect manualEffect = (ManualEffect)currentAttack.activateEffect.GetComponent(typeof(ManualEffect));
				if (!manualEffect)
				{
					GameObject effectObject = (GameObject)UnityEngine.Object.Instantiate(currentAttack.activateEffect, transform.position, transform.rotation);
					if (effectObject)
					{
						effectObject.transform.parent = transform;
					}
				}
			}
			// Sets flags so that Update sees the attack as finalizing, and starts the manager's
			// check of whether all players have attacked.
			gDM.FinalizeAttack(attackTarget);
		}
		makingAttack = false;
		finalizingAttack = true;
		if (gDM)
		{
			StartCoroutine_Auto(gDM.CheckIfAllPlayersAttacked());
		}
	}

	/// <summary>
	/// The attack target must carry TrapInfo. The disarm shows red text on the trap's tile, logs a
	/// message, disarms the trap and releases input, then finishes the same way as FinalizeAttack.
	/// </summary>
	public virtual void FinalizeDisarm()
	{
		TrapInfo trapInfo = (TrapInfo)attackTarget.GetComponent(typeof(TrapInfo));
		if (gDM.GetTextManager())
		{
			gDM.GetTextManager().DisplayCombatText(trapInfo.GetTile(), DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 71), Color.red);
		}
		gDM.myGUI.AddMessage(stats.entityName + DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 55));
		trapInfo.DisarmTrap();
		gDM.myGUI.BlockInput(false);
		gDM.SetBlockInput(false);
		makingAttack = false;
		finalizingAttack = true;
		if (gDM)
		{
			StartCoroutine_Auto(gDM.CheckIfAllPlayersAttacked());
		}
	}

	/// <summary>
	/// Same effect handling as a melee finalize, but the manager applies the whole area attack from
	/// this entity.
	/// </summary>
	public virtual void FinalizeAoEAttack()
	{
		if (gDM)
		{
			attackStats currentAttack = getCurrentAttack();
			if (currentAttack.shakeCam)
			{
				gDM.ShakeCamera(1f);
			}
			if (currentAttack.activateEffect)
			{
				ManualEffect manualEffect = (ManualEffect)currentAttack.activateEffect.GetComponent(typeof(ManualEffect));
				if (!manualEffect)
				{
					GameObject effectObject = (GameObject)UnityEngine.Object.Instantiate(currentAttack.activateEffect, transform.position, transform.rotation);
					if (effectObject)
					{
						effectObject.transform.parent = transform;
					}
				}
			}
			gDM.FinalizeAoEAttack(currentAttack, this);
		}
		makingAttack = false;
		finalizingAttack = true;
		if (gDM)
		{
			StartCoroutine_Auto(gDM.CheckIfAllPlayersAttacked());
		}
	}

	/// <summary>
	/// Runs Activate on the ManualEffect component of the referenced object itself; nothing is
	/// instantiated here.
	/// </summary>
	public virtual void ActivateManualEffect()
	{
		attackStats currentAttack = getCurrentAttack();
		if (currentAttack.activateEffect)
		{
			ManualEffect manualEffect = (ManualEffect)currentAttack.activateEffect.GetComponent(typeof(ManualEffect));
			if (manualEffect)
			{
				StartCoroutine_Auto(manualEffect.Activate());
			}
		}
	}

	public virtual int getMovement()
	{
		return curMovement;
	}

	public virtual void setMovement(int movement)
	{
		curMovement = movement;
	}

	/// <summary>
	/// Full movement for a turn: base + flask type 4 - ice penalty + buff type 4. For example 5 + 2
	/// - 2 + 1 = 6.
	/// </summary>
	public virtual int getMovementMax()
	{
		return stats.movement + GetCurrentFlaskEffect(4) - GetEffectOfType(statusEffects.ICE) + GetCurrentBuffEffect(4);
	}

	public virtual Vector2 getRange()
	{
		return (!(attackIndex < attacks.Length)) ? new Vector2(1f, 1f) : new Vector2(attacks[attackIndex].attackRangeMin, attacks[attackIndex].attackRangeMax);
	}

	/// <summary>
	/// 0 when the current attack has no area stats.
	/// </summary>
	public virtual int GetAttackArea()
	{
		if (attacks[attackIndex].aoeStats == null)
		{
			return 0;
		}
		return attacks[attackIndex].aoeStats.attackArea;
	}

	public virtual int GetBlastWidth()
	{
		return attacks[attackIndex].aoeStats.attackWidth;
	}

	public virtual attackStats getCurrentAttack()
	{
		return (!(attackIndex < attacks.Length)) ? null : attacks[attackIndex];
	}

	public virtual int getNumAttacks()
	{
		return attacks.Length;
	}

	public virtual AttackShapes getCurrentAttackShape()
	{
		return attacks[attackIndex].attackShape;
	}

	public virtual int getCurrentAttackIndex()
	{
		return attackIndex;
	}

	/// <summary>
	/// On the player turn outside free move, changing attacks clears the selection, since
	/// highlighted tiles depend on the chosen attack.
	/// </summary>
	public virtual void setCurrentAttackIndex(int index)
	{
		if (gDM && gDM.bPlayerTurn && !gDM.bFreeMove)
		{
			gDM.ClearSelection();
		}
		attackIndex = index;
	}

	public virtual int getHealth()
	{
		return curHealth;
	}

	public virtual void setHealth(int health)
	{
		curHealth = health;
		UpdateHealthBar();
	}

	/// <summary>
	/// Base maximum plus any flask type 5 bonus, so the cap drops back when that flask expires.
	/// </summary>
	public virtual int getHealthMax()
	{
		return stats.healthMax + GetCurrentFlaskEffect(5);
	}

	/// <summary>
	/// A requested stop always counts as not moving. Otherwise the entity counts as moving while it
	/// walks a path, plays its attack animation, charges or has a projectile in flight.
	/// </summary>
	public virtual bool IsMoving()
	{
		bool value = !bStopMove;
		if (value)
		{
			value = followingPath;
			if (!value)
			{
				value = IsAttackAnimPlaying();
			}
			if (!value)
			{
				value = bMakingCharge;
			}
			if (!value)
			{
				value = activeProjectile != null;
			}
		}
		return value;
	}

	public virtual bool IsCharging()
	{
		return bMakingCharge;
	}

	/// <summary>
	/// Only non-enemies report a spent attack; enemies always return false here.
	/// </summary>
	public virtual bool HasAttacked()
	{
		bool value = bHasAttacked;
		if (value)
		{
			value = !IsEnemy;
		}
		return value;
	}

	/// <summary>
	/// Free move never spends the attack, but the selection is always cleared.
	/// </summary>
	public virtual void SetAttacked()
	{
		if (!gDM.bFreeMove)
		{
			bHasAttacked = true;
		}
		gDM.ClearSelection();
	}

	/// <summary>
	/// Any earlier projectile is destroyed first. The new one spawns at the entity's x and z but at
	/// the height stored on the prefab; a prefab turned 270 degrees about y gets its forward swung
	/// to its right axis.
	/// </summary>
	public virtual void SpawnProjectile()
	{
		if (activeProjectile)
		{
			UnityEngine.Object.Destroy(activeProjectile);
			activeProjectile = null;
		}
		float y = attacks[attackIndex].projectile.transform.position.y;
		activeProjectile = UnityEngine.Object.Instantiate(attacks[attackIndex].projectile, new Vector3(transform.position.x, y, transform.position.z), transform.rotation) as GameObject;
		if (attacks[attackIndex].projectile.transform.rotation.eulerAngles.y == 270f)
		{
			activeProjectile.transform.forward = activeProjectile.transform.right;
		}
		activeProjectile.transform.parent = transform;
		activeProjectile.name = "Projectile";
		// The projectile flies to the manager's selected transform, or to the attack tile when
		// nothing is selected.
		Transform selected = gDM.GetSelected();
		((ProjectileBehavior)activeProjectile.GetComponent(typeof(ProjectileBehavior))).SetDestination((!(selected != null)) ? attackTile.position : selected.position, attacks[attackIndex].projectileSpeed, attackTarget);
		Transform projectileLight = activeProjectile.transform.Find("Light");
		if (gDungeon.bHdVersion)
		{
			if (projectileLight)
			{
				Debug.Log("Turning projectile light on");
				projectileLight.gameObject.active = true;
			}
		}
		else if (projectileLight)
		{
			projectileLight.gameObject.active = false;
		}
	}

	public virtual Transform GetProjectile()
	{
		return (!activeProjectile) ? null : activeProjectile.transform;
	}

	/// <summary>
	/// Single-value version of the defense step in ModifyDamage. Defense is base + flask type 3 +
	/// buff type 3 - fire penalty, plus armor for players. Example: 10 damage against 3 + 2 + 1 = 6
	/// defense leaves 4 before the difficulty adjustment, and the result is never below 1. Healing
	/// passes through unchanged.
	/// </summary>
	public virtual int PreModifyDamage(int damage, bool isHealing, bool sourceIsEnemy)
	{
		if (!isHealing)
		{
			int defense = stats.defense;
			int defenseBonus = GetCurrentFlaskEffect(3) + GetCurrentBuffEffect(3) - GetEffectOfType(statusEffects.FIRE);
			defense += defenseBonus;
			PlayerInfo playerInfo = (PlayerInfo)GetComponent(typeof(PlayerInfo));
			int armorValue = 0;
			DungeonItem dungeonItem = null;
			if (playerInfo)
			{
				dungeonItem = playerInfo.GetEquippedArmor();
				armorValue = ((dungeonItem != null) ? dungeonItem.itemValue : 0);
			}
			defense += armorValue;
			damage -= defense;
			damage = gDM.ModifyDamageForDifficulty(damage, sourceIsEnemy);
			if (damage <= 0)
			{
				damage = 1;
			}
		}
		return damage;
	}

	public virtual Vector2 ModifyDamage(int minDamage, int maxDamage, bool isHealing, bool sourceIsEnemy)
	{
		return ModifyDamage(minDamage, maxDamage, isHealing, false, sourceIsEnemy);
	}

	/// <summary>
	/// Returns (damage, absorbed) as a Vector2. Traps ignore defense. Each bound is reduced,
	/// adjusted for difficulty and floored at 1, and the integer roll up to max + 1 makes both
	/// bounds inclusive.
	/// </summary>
	public virtual Vector2 ModifyDamage(int minDamage, int maxDamage, bool isHealing, bool isTrap, bool sourceIsEnemy)
	{
		int absorbed = 0;
		int damage = default(int);
		if (!isHealing)
		{
			int defense = stats.defense;
			int defenseBonus = GetCurrentFlaskEffect(3) + GetCurrentBuffEffect(3) - GetEffectOfType(statusEffects.FIRE);
			defense += defenseBonus;
			PlayerInfo playerInfo = (PlayerInfo)GetComponent(typeof(PlayerInfo));
			int armorValue = 0;
			DungeonItem dungeonItem = null;
			if (playerInfo)
			{
				dungeonItem = playerInfo.GetEquippedArmor();
				armorValue = ((dungeonItem != null) ? dungeonItem.itemValue : 0);
			}
			defense += armorValue;
			if (isTrap)
			{
				defense = 0;
			}
			minDamage -= defense;
			minDamage = gDM.ModifyDamageForDifficulty(minDamage, sourceIsEnemy);
			if (minDamage <= 0)
			{
				minDamage = 1;
			}
			maxDamage -= defense;
			maxDamage = gDM.ModifyDamageForDifficulty(maxDamage, sourceIsEnemy);
			if (maxDamage <= 0)
			{
				maxDamage = 1;
			}
			damage = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(minDamage, maxDamage + 1)));
			// Shields are spent newest first. Example: 7 damage against a 5-point shield absorbs
			// 5, passes 2 and removes the shield; against a 10-point shield it absorbs 7, leaves 3
			// and passes 0. A shield exactly equal to the damage is removed.
			int currentShieldAmount = GetCurrentShieldAmount();
			if (currentShieldAmount > 0)
			{
				statusEffects statusType = default(statusEffects);
				for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
				{
					statusType = ((StatusEffect)gCurrentStatus[statusIndex]).statusType;
					if (statusType != statusEffects.SHIELD)
					{
						continue;
					}
					StatusEffect shield = (StatusEffect)gCurrentStatus[statusIndex];
					if (shield.turnDuration > damage)
					{
						shield.turnDuration = shield.turnDuration - damage;
						gStatusInfo[shield.statusID].z = shield.turnDuration;
						absorbed += damage;
						damage = 0;
					}
					else
					{
						absorbed += shield.turnDuration;
						damage -= shield.turnDuration;
						RemoveStatusEffect(statusIndex);
					}
				}
				if (shieldEffect && absorbed > 0)
				{
					UnityEngine.Object.Instantiate(shieldEffect, transform.position, shieldEffect.transform.rotation);
				}
			}
		}
		else
		{
			// Healing is just the inclusive roll between min and max, untouched by defense or
			// shields.
			damage = UnityBuiltins.parseInt(Mathf.Round(UnityEngine.Random.Range(minDamage, maxDamage + 1)));
		}
		return new Vector2(damage, absorbed);
	}

	/// <summary>
	/// Strength, plus the equipped weapon for players, plus flask and buff type 2, plus the charge
	/// distance, so a charge over 4 tiles adds 4.
	/// </summary>
	public virtual int GetBonusDamage()
	{
		int bonusDamage = stats.strength;
		PlayerInfo playerInfo = (PlayerInfo)GetComponent(typeof(PlayerInfo));
		int weaponValue = 0;
		DungeonItem dungeonItem = null;
		if (playerInfo)
		{
			dungeonItem = playerInfo.GetEquippedWeapon();
			weaponValue = ((dungeonItem != null) ? dungeonItem.itemValue : 0);
		}
		bonusDamage += weaponValue;
		int strengthBonus = GetCurrentFlaskEffect(2) + GetCurrentBuffEffect(2);
		bonusDamage += strengthBonus;
		if (gChargeDistance > 0)
		{
			bonusDamage += gChargeDistance;
		}
		return bonusDamage;
	}

	/// <summary>
	/// Already-dead entities ignore further damage. On iPhone, achievements are checked against
	/// health before the hit: a kill from full health, an exact kill, and an overkill of 10 or
	/// more; every lethal hit also raises the manager's gAoECounter.
	/// </summary>
	public virtual void TakeDamage(int damage, bool playImpact)
	{
		if (curHealth <= 0)
		{
			return;
		}
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if (curHealth == getHealthMax() && damage >= curHealth && !PlayerPrefsScript.GetBool("ACHIEVEMENT_DeadlyForce"))
			{
				PlayerPrefsScript.SetBool("ACHIEVEMENT_DeadlyForce", true);
				GameCenterBinding.reportAchievement("Deadly_Force", 100f);
			}
			if (damage == curHealth && !PlayerPrefsScript.GetBool("ACHIEVEMENT_DamageMiser"))
			{
				PlayerPrefsScript.SetBool("ACHIEVEMENT_DamageMiser", true);
				GameCenterBinding.reportAchievement("Damage_Miser", 100f);
			}
			if (damage - curHealth >= 10 && !PlayerPrefsScript.GetBool("ACHIEVEMENT_Overkill"))
			{
				PlayerPrefsScript.SetBool("ACHIEVEMENT_Overkill", true);
				GameCenterBinding.reportAchievement("Overkill", 100f);
			}
			if (damage >= curHealth)
			{
				gDM.gAoECounter++;
			}
		}
		// Negative damage heals through the same subtraction; the clamp at the end keeps health at
		// or below getHealthMax.
		curHealth -= damage;
		UpdateHealthBar();
		if (curHealth <= 0)
		{
			curHealth = 0;
			EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
			// An enemy that cannot be seen is removed at once without the death animation.
			if (enemyBehavior && !enemyBehavior.bEnemyVisible)
			{
				DisableEntity();
				return;
			}
			Debug.Log("Pushing: " + gameObject.name + " to the death list");
			// The name is added to the dead list only when no object named Reanimator exists in
			// the scene.
			if (!GameObject.Find("Reanimator"))
			{
				gDM.sDeadList.Push("Entity" + gameObject.name);
			}
			// bWaitForDeath holds WaitForASecond back and input stays blocked until DisableEntity
			// runs once the Die animation has ended.
			animation.Play("Die");
			gDM.bWaitForDeath = true;
			if (gDM)
			{
				audio.volume = PlayerPrefsScript.soundVol;
				if (sounds.deathSound)
				{
					audio.PlayOneShot(sounds.deathSound);
				}
			}
			if (!IsEnemy && !PlayerPrefsScript.bFirstTimeDying)
			{
				PlayerPrefsScript.bFirstTimeDying = true;
				PlayerPrefsScript.SetBool("bFirstTimeDying", true);
				gDM.myGUI.RegularNotification(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.COMBATICONS, 72), true);
			}
			gDM.SetBlockInput(true);
		}
		else if (damage > 0)
		{
			animation.CrossFade("Got Hit");
			animation.PlayQueued("Idle01");
			if (bGotHitEmitter && playImpact)
			{
				for (int emitterIndex = 0; emitterIndex < gGotHitEmitters.Length; emitterIndex++)
				{
					gGotHitEmitters[emitterIndex].Emit();
				}
			}
		}
		if (curHealth > getHealthMax())
		{
			curHealth = getHealthMax();
		}
	}

	public virtual void BlockDamage()
	{
		animation.CrossFade("Defend");
		animation.PlayQueued("Idle01");
		if (bBlockEmitter)
		{
			for (int emitterIndex = 0; emitterIndex < gBlockEmitters.Length; emitterIndex++)
			{
				gBlockEmitters[emitterIndex].Emit();
			}
		}
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.defendSound)
		{
			audio.PlayOneShot(sounds.defendSound);
		}
	}

	/// <summary>
	/// Searches on grid 2, and bSeekingBlocked makes PathComplete pass the result to
	/// TestBlockedPath to find what blocks the way.
	/// </summary>
	public virtual void ScanBlockedPath(Transform targetTile)
	{
		Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
		Vector3 startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
		Vector3 endPoint = targetTile.position;
		bSeekingBlocked = true;
		seeker.grid = 2;
		seeker.StartPath(startPoint, endPoint);
	}

	/// <summary>
	/// Walks the path from its end back toward the start and turns each point into a grid position
	/// (-z/10, x/10). After the first occupied tile it returns the next tile it finds, which is the
	/// one just before the blocker as seen from the start. For path A, B, C, D with C occupied it
	/// returns B. Hidden enemies count as blockers only when this entity is itself an enemy.
	/// </summary>
	public virtual Transform TestBlockedPath(Vector3[] testPath)
	{
		bool foundBlocker = false;
		EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
		for (int pointIndex = testPath.Length - 1; pointIndex >= 0; pointIndex--)
		{
			Transform tileAtPosition = gDM.getTileAtPosition(new Vector2((0f - testPath[pointIndex].z) / 10f, testPath[pointIndex].x / 10f));
			if (!tileAtPosition)
			{
				continue;
			}
			if (foundBlocker)
			{
				return tileAtPosition;
			}
			TileInfo tileInfo = (TileInfo)tileAtPosition.GetComponent(typeof(TileInfo));
			if (tileInfo)
			{
				Transform entity = tileInfo.getEntity();
				DestructableInfo destructable = tileInfo.gDestructable;
				if (entity || (destructable && destructable.gameObject.active))
				{
					EnemyBehavior entityBehavior = (!entity) ? null : ((EnemyBehavior)entity.GetComponent(typeof(EnemyBehavior)));
					if (!entityBehavior || entityBehavior.bEnemyVisible || enemyBehavior)
					{
						foundBlocker = true;
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Resets the search and scans the first candidate; the list must hold at least one target.
	/// </summary>
	public virtual void SelectRangedPathFromList(Transform[] rangedList)
	{
		bSeekingRanged = true;
		bHasRangedTarget = false;
		gRangedTargetList = rangedList;
		nRangedTargetIndex = 0;
		gRangedTarget = null;
		gRangedPath = null;
		ScanPossibleRangedPath();
	}

	/// <summary>
	/// Grid 3 for flyers, otherwise 1 for players and 0 for enemies; the cache scans choose their
	/// grid the same way.
	/// </summary>
	public virtual void ScanPossibleRangedPath()
	{
		Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
		Transform rangedTarget = gRangedTargetList[nRangedTargetIndex];
		Vector3 startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
		Vector3 endPoint = rangedTarget.position;
		int grid;
		if (IsFlying)
		{
			grid = 3;
		}
		else
		{
			grid = ((!IsEnemy) ? 1 : 0);
		}
		seeker.grid = grid;
		seeker.StartPath(startPoint, endPoint);
	}

	/// <summary>
	/// The first result is kept as is, and later ones compete in TestPathLength. After the last
	/// candidate, an enemy without a target gets the best path tested, a non-empty path is drawn,
	/// and an empty one starts a blocked-path scan toward the earlier blocked target or the
	/// selection.
	/// </summary>
	public virtual void TestPossibleRangedPath(Vector3[] testPath)
	{
		if (!gRangedTarget)
		{
			gRangedPath = testPath;
			gRangedTarget = gRangedTargetList[nRangedTargetIndex];
		}
		else
		{
			TestPathLength(testPath);
		}
		nRangedTargetIndex++;
		if (nRangedTargetIndex >= gRangedTargetList.Length)
		{
			EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
			bSeekingRanged = false;
			bHasRangedTarget = true;
			if (enemyBehavior && !enemyBehavior.HasTarget())
			{
				StartCoroutine_Auto(enemyBehavior.TestPossiblePath(gRangedPath, gBlockedTarget));
			}
			else if (gRangedPath.Length != 0)
			{
				gDM.drawMovePath(gRangedPath);
			}
			else
			{
				if (!gBlockedTarget)
				{
					gBlockedTarget = gDM.GetSelected();
				}
				ScanBlockedPath(gBlockedTarget);
			}
		}
		else
		{
			ScanPossibleRangedPath();
		}
	}

	/// <summary>
	/// Tiles holding a secret door are left out. Tiles with no object, or with an enemy that cannot
	/// be seen, go to the path cache; all others go to the target cache. The chain then runs
	/// through every path-cache entry, then every target-cache entry, and ends in
	/// DrawMoveIndicatorTiles.
	/// </summary>
	public virtual void BuildPathCache(Transform[] pathTargets)
	{
		gPathCache.Clear();
		gBuildPathCacheIndex = -1;
		gTargetCache.Clear();
		gBuildTargetCacheIndex = -1;
		TileInfo tileInfo = null;
		for (int targetIndex = 0; targetIndex < pathTargets.Length; targetIndex++)
		{
			if (!pathTargets[targetIndex])
			{
				continue;
			}
			CachedPath cachedPath = new CachedPath();
			cachedPath.pathTransform = pathTargets[targetIndex];
			cachedPath.pathTarget = new Vector3(pathTargets[targetIndex].position.x, 0f, pathTargets[targetIndex].position.z);
			cachedPath.pathValid = true;
			tileInfo = (TileInfo)pathTargets[targetIndex].GetComponent(typeof(TileInfo));
			Transform tileEntity = (!tileInfo) ? null : tileInfo.getEntity();
			SecretDoorInfo secretDoorInfo = (!tileEntity) ? null : ((SecretDoorInfo)tileEntity.GetComponent(typeof(SecretDoorInfo)));
			EnemyBehavior enemyBehavior = (!tileEntity) ? null : ((EnemyBehavior)tileEntity.GetComponent(typeof(EnemyBehavior)));
			if (!secretDoorInfo)
			{
				if (tileInfo && (!tileInfo.GetTileObject() || (enemyBehavior && !enemyBehavior.bEnemyVisible)))
				{
					gPathCache.Push(cachedPath);
				}
				else
				{
					gTargetCache.Push(cachedPath);
				}
			}
		}
		ScanPossibleCachedPath();
	}

	/// <summary>
	/// Each call advances to the next entry. Past the end the index returns to -1, so PathComplete
	/// no longer treats results as path-cache results, and the target scan begins.
	/// </summary>
	public virtual void ScanPossibleCachedPath()
	{
		gBuildPathCacheIndex++;
		if (gBuildPathCacheIndex >= gPathCache.length)
		{
			gBuildPathCacheIndex = -1;
			ScanPossibleCachedTarget();
			return;
		}
		Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
		CachedPath cachedPath = (CachedPath)gPathCache[gBuildPathCacheIndex];
		Vector3 startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
		Vector3 endPoint = cachedPath.pathTarget;
		int grid;
		if (IsFlying)
		{
			grid = 3;
		}
		else
		{
			grid = ((!IsEnemy) ? 1 : 0);
		}
		seeker.grid = grid;
		seeker.StartPath(startPoint, endPoint);
	}

	/// <summary>
	/// Entries that need no search are handled by calling this method again right away, so the
	/// recursion is as deep as the run of skipped entries. Ranged attacks never walk onto a target
	/// tile; such an entry stays valid only if SeekValidRangedAttackPosition finds a tile to fire
	/// from.
	/// </summary>
	public virtual void ScanPossibleCachedTarget()
	{
		gBuildTargetCacheIndex++;
		if (gBuildTargetCacheIndex >= gTargetCache.length)
		{
			gBuildTargetCacheIndex = -1;
			gDM.DrawMoveIndicatorTiles();
			return;
		}
		bool scanTarget = true;
		CachedPath cachedPath = (CachedPath)gTargetCache[gBuildTargetCacheIndex];
		TileInfo tileInfo = (TileInfo)cachedPath.pathTransform.GetComponent(typeof(TileInfo));
		Transform tileObject = tileInfo.GetTileObject();
		if (!tileObject)
		{
			cachedPath.pathValid = false;
			ScanPossibleCachedTarget();
			return;
		}
		EntityInfo entityInfo = null;
		DestructableInfo destructableInfo = null;
		if (tileObject)
		{
			entityInfo = (EntityInfo)tileObject.GetComponent(typeof(EntityInfo));
			destructableInfo = (DestructableInfo)tileObject.GetComponent(typeof(DestructableInfo));
		}
		if (entityInfo || destructableInfo)
		{
			if (!gDM.CheckTargetValidity(this, entityInfo, destructableInfo, getCurrentAttack().healing, bHasAttacked))
			{
				scanTarget = false;
			}
			else if (!(getRange().y <= 1f))
			{
				scanTarget = false;
				if (SeekValidRangedAttackPosition(cachedPath.pathTransform))
				{
					ScanPossibleCachedTarget();
					return;
				}
			}
		}
		else if (IsEnemy)
		{
			scanTarget = false;
		}
		if (scanTarget)
		{
			Seeker seeker = (Seeker)GetComponent(typeof(Seeker));
			Vector3 startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
			Vector3 endPoint = cachedPath.pathTarget;
			// The target tile's node is opened for the search so a path can end on an occupied
			// tile; PathComplete closes it again when the result arrives.
			if (entityInfo != this)
			{
				gDM.EnableNodeAtPosition(endPoint, true, 4, entityInfo, true);
			}
			int grid;
			if (IsFlying)
			{
				grid = 3;
			}
			else
			{
				grid = ((!IsEnemy) ? 1 : 0);
			}
			seeker.grid = grid;
			seeker.StartPath(startPoint, endPoint);
		}
		else
		{
			cachedPath.pathValid = false;
			ScanPossibleCachedTarget();
		}
	}

	/// <summary>
	/// Free move always succeeds. Otherwise the current tile is tried first, then the end of every
	/// reachable path-cache entry, so the path cache must already be built. Grid position is
	/// (-z/10, x/10); for example (30,0,-20) maps to (2,3).
	/// </summary>
	public virtual bool SeekValidRangedAttackPosition(Transform targetTransform)
	{
		if (gDM)
		{
			if (gDM.bFreeMove)
			{
				return true;
			}
			Vector3 targetPosition = new Vector3(targetTransform.position.x, 0f, targetTransform.position.z);
			Vector3 attackPosition = new Vector3(transform.position.x, 0f, transform.position.z);
			int tileDistance = gDM.GetTileDistance(attackPosition, targetPosition);
			Vector2 gridPosition = new Vector2(-attackPosition.z / 10f, attackPosition.x / 10f);
			Transform attackFromTile = gDM.getTileAtPosition(gridPosition);
			if (attackFromTile && gDM.IsValidAttackPosition(targetTransform, this, tileDistance, getCurrentAttack().attackShape, getRange(), attackFromTile))
			{
				return true;
			}
			for (int pathIndex = 0; pathIndex < gPathCache.length; pathIndex++)
			{
				CachedPath cachedPath = (CachedPath)gPathCache[pathIndex];
				if (!cachedPath.pathValid || cachedPath.pathBlocked || cachedPath.pathOutOfRange)
				{
					continue;
				}
				attackPosition = new Vector3(cachedPath.pathTarget.x, 0f, cachedPath.pathTarget.z);
				tileDistance = gDM.GetTileDistance(attackPosition, targetPosition);
				gridPosition = new Vector2(-attackPosition.z / 10f, attackPosition.x / 10f);
				attackFromTile = gDM.getTileAtPosition(gridPosition);
				if (attackFromTile && gDM.IsValidAttackPosition(targetTransform, this, tileDistance, getCurrentAttack().attackShape, getRange(), attackFromTile))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// A path that ends on its target beats one that does not; when both or neither do, the shorter
	/// wins and a tie keeps the current one. A two-point path whose points are equal means standing
	/// still and wins outright, whether it is current or new.
	/// </summary>
	public virtual void TestPathLength(Vector3[] testPath)
	{
		Transform testTarget = gRangedTargetList[nRangedTargetIndex];
		bool currentReachesTarget = true;
		bool testReachesTarget = true;
		if (gRangedPath.Length < 1 || gRangedPath[gRangedPath.Length - 1] != gRangedTarget.position)
		{
			currentReachesTarget = false;
		}
		if (testPath.Length < 1 || testPath[testPath.Length - 1] != testTarget.position)
		{
			testReachesTarget = false;
		}
		if (currentReachesTarget && !testReachesTarget)
		{
			return;
		}
		if (!currentReachesTarget && testReachesTarget)
		{
			gRangedPath = testPath;
			gRangedTarget = testTarget;
		}
		else
		{
			if (gRangedPath.Length < testPath.Length || (gRangedPath.Length == 2 && gRangedPath[0] == gRangedPath[1]))
			{
				return;
			}
			if (testPath.Length < gRangedPath.Length || (testPath.Length == 2 && testPath[0] == testPath[1]))
			{
				gRangedPath = testPath;
				gRangedTarget = testTarget;
			}
		}
	}

	/// <summary>
	/// The collider is turned off while walking; StopPath and Stop turn it back on.
	/// </summary>
	public virtual void TakePath(Vector3[] newPoints)
	{
		myCollider.active = false;
		points = newPoints;
		followingPath = true;
		if (gDM.bUseAltPathing)
		{
			FindPoint(0);
		}
		else
		{
			StartCoroutine_Auto(EmbarkPath());
		}
	}

	/// <summary>
	/// Attacking ends any defend. A target distance of 0 counts as already faced; otherwise Update
	/// turns the entity first and RotateTowards starts the swing. An enemy that cannot be seen
	/// skips the animation and finalizes immediately.
	/// </summary>
	public virtual void MakeAttack(Transform targetObj, Transform targetTile, int targetDistance)
	{
		bHiddenAttack = false;
		RemoveDefendStatus();
		gDM.PrepareAttack(transform, targetObj);
		bMakingCharge = false;
		animation[GetAttackAnimString(getCurrentAttackIndex())].speed = 1f;
		makingAttack = true;
		finalizingAttack = false;
		facingTarget = targetDistance == 0;
		attackTarget = targetObj;
		attackTile = targetTile;
		gChargeDistance = 0;
		AttackShapes currentAttackShape = getCurrentAttackShape();
		if (currentAttackShape == AttackShapes.Charge)
		{
			gChargeDistance = targetDistance;
		}
		if (!facingTarget)
		{
			return;
		}
		if (currentAttackShape == AttackShapes.Charge)
		{
			StartCoroutine_Auto(InitiateCharge());
			return;
		}
		EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
		if (!enemyBehavior || enemyBehavior.bEnemyVisible)
		{
			animation.Play(GetAttackAnimString(getCurrentAttackIndex()));
			animation.PlayQueued("Idle01");
			ToggleTrailRenderers(true, getCurrentAttack().trailRenderer);
		}
		else
		{
			bHiddenAttack = true;
			FinalizeAttack();
		}
	}

	/// <summary>
	/// The charge stops one tile short of the target, taking 0.2 seconds per tile. For a distance
	/// of 4 it travels 30 units in 0.6 seconds, after a 1 second wind-up playing Charge_Dips.
	/// </summary>
	public virtual IEnumerator InitiateCharge()
	{
		bMakingCharge = true;
		Vector3 chargeDirection = (new Vector3(attackTile.position.x, 0f, attackTile.position.z) - new Vector3(transform.position.x, 0f, transform.position.z)).normalized;
		Vector3 newPosition = transform.position + chargeDirection * ((gChargeDistance - 1) * 10);
		float chargeTime = 0.2f * (gChargeDistance - 1);
		animation.Play("Charge_Dips");
		yield return new WaitForSeconds(1f);
		animation["Charge_Loop"].wrapMode = WrapMode.Loop;
		animation.CrossFade("Charge_Loop");
		PlayChargeSound(1);
		iTween.MoveTo(gameObject, iTween.Hash("position", newPosition, "time", chargeTime, "easeType", iTween.EaseType.linear, "onComplete", "FinishCharge"));
	}

	/// <summary>
	/// The position is committed before FinalizeAttack so the hit resolves from the new tile; a
	/// charge also uses up the rest of the turn's movement.
	/// </summary>
	public virtual void FinishCharge()
	{
		setPosition(transform.position);
		if (!IsEnemy && PlayerPrefsScript.bFogOfWar)
		{
			FogOfWarCheck();
		}
		FinalizeAttack();
		SetAttacked();
		animation.CrossFade("Idle01");
		gDM.CheckEnemySight(false);
		curMovement = 0;
		bMakingCharge = false;
	}

	/// <summary>
	/// With iTween the stop is only a flag that PathUpdate honours at the next waypoint; alt
	/// pathing stops at once.
	/// </summary>
	public virtual void SetStopMove()
	{
		if (gDM.bUseAltPathing)
		{
			Stop();
		}
		else
		{
			bStopMove = true;
		}
	}

	/// <summary>
	/// Waits out any pause first. Paths with fewer than two points end immediately. One movement
	/// point is spent when the walk starts, and the tween takes 0.2 seconds per segment (0.6 below
	/// 60 fps), so 5 points take 0.8 seconds.
	/// </summary>
	public virtual IEnumerator EmbarkPath()
	{
		while (gDM.gPauseGame || gDM.GetDMPaused())
		{
			yield return new WaitForSeconds(0.1f);
		}
		if (points == null || points.Length == 0 || points.Length == 1)
		{
			StopPath();
		}
		else
		{
			for (int i = 0; i < points.Length; i++)
			{
				points[i].y = transform.position.y;
			}
			followingPath = true;
			curpoint = 0;
			if (!gDM.bFreeMove)
			{
				curMovement--;
			}
			float stepTime = 0.2f;
			if (Application.targetFrameRate < 60)
			{
				stepTime = 0.6f;
			}
			animation.Play("Walk");
			iTween.MoveTo(gameObject, iTween.Hash("name", "MoveTween", "onupdate", "PathUpdate", "path", points, "time", stepTime * (points.Length - 1), "easeType", iTween.EaseType.linear, "orienttopath", true, "onComplete", "StopPath"));
		}
	}

	/// <summary>
	/// Called on each tween update. It notices when the entity has passed the next waypoint along
	/// an axis-aligned segment, briefly places it exactly on that waypoint to update its tile,
	/// sight and fog, then either ends the walk on a stop request or spends a movement point and
	/// puts it back where the tween had it.
	/// </summary>
	public virtual void PathUpdate()
	{
		if (curpoint == points.Length - 1)
		{
			return;
		}
		Vector3 direction = (points[curpoint + 1] - points[curpoint]).normalized;
		if (!(direction.x == 1f && transform.position.x >= points[curpoint + 1].x) && !(direction.x == -1f && transform.position.x <= points[curpoint + 1].x) && !(direction.z == 1f && transform.position.z >= points[curpoint + 1].z) && (!(direction.z == -1f) || !(transform.position.z <= points[curpoint + 1].z)))
		{
			return;
		}
		curpoint++;
		Vector3 position = transform.position;
		transform.position = points[curpoint];
		Transform tileAtPosition = gDM.getTileAtPosition(new Vector2(UnityBuiltins.parseInt(Mathf.Round((0f - transform.position.z) / 10f)), UnityBuiltins.parseInt(Mathf.Round(transform.position.x / 10f))));
		if (tileAtPosition)
		{
			SetTile(tileAtPosition);
		}
		gDM.CheckEnemySight(false);
		if (!IsEnemy && PlayerPrefsScript.bFogOfWar)
		{
			FogOfWarCheck();
		}
		if (bStopMove)
		{
			iTween.StopByName(gameObject, "MoveTween");
			StopPath();
		}
		else
		{
			animation.Play("Walk");
			if (!gDM.bFreeMove)
			{
				curMovement--;
			}
			transform.position = position;
		}
	}

	/// <summary>
	/// Alt-pathing step. An index past the end stops the walk, and a single point is simply
	/// targeted. Mathf.Lerp clamps its blend, so a waypoint is reached with a distance of exactly
	/// 0, and only then does the index advance. Every reached point after the first spends
	/// movement; the last one does only when it differs from the one before.
	/// </summary>
	public virtual void FindPoint(int cpoint)
	{
		curpoint = cpoint;
		if (points == null || points.Length == 0 || curpoint >= points.Length)
		{
			Stop();
			return;
		}
		if (points.Length == 1)
		{
			waypointPosition = points[0];
			sourcePos = waypointPosition;
			followingPath = true;
			return;
		}
		followingPath = true;
		waypointPosition = points[curpoint];
		Vector3 to = waypointPosition;
		to.y = transform.position.y;
		float distance = Vector3.Distance(transform.position, to);
		if (curpoint < points.Length - 1)
		{
			if (!(distance == 0f))
			{
				return;
			}
			if (curpoint > 0)
			{
				if (!gDM.bFreeMove)
				{
					curMovement--;
				}
				gDM.CheckEnemySight(false);
				if (!IsEnemy && PlayerPrefsScript.bFogOfWar)
				{
					FogOfWarCheck();
				}
			}
			curpoint++;
			FindPoint(curpoint);
			isTweening = false;
			// Starts a new segment: MoveTowards will reset its blend, and the previous waypoint
			// becomes the starting point.
			sourcePos = ((curpoint <= 0 || points == null) ? transform.position : points[curpoint - 1]);
			Patrol();
		}
		else if (distance == 0f)
		{
			if (curpoint > 0 && points[curpoint] != points[curpoint - 1] && !gDM.bFreeMove)
			{
				curMovement--;
			}
			curpoint++;
			gDM.CheckEnemySight(false);
			if (!IsEnemy && PlayerPrefsScript.bFogOfWar)
			{
				FogOfWarCheck();
			}
			FindPoint(curpoint);
		}
	}

	/// <summary>
	/// Only player entities reveal fog. For each hidden floor tile in the player's list, rays at
	/// height 7.75 run between matching corners, inset 4.9 units, of the current tile and that
	/// tile. Any ray that hits nothing on layers 8 and 15 reveals the tile, saves it and checks its
	/// eight neighbours for walls and secret doors.
	/// </summary>
	public virtual void FogOfWarCheck()
	{
		PlayerInfo playerInfo = (PlayerInfo)GetComponent(typeof(PlayerInfo));
		if (!playerInfo)
		{
			return;
		}
		int layerMask = (1 << 8) | (1 << 15);
		// The array snapshot is taken before the loop, and the loop runs backward so RemoveAt on
		// the list never moves entries still to be read from the snapshot.
		TileInfo[] floorTiles = (TileInfo[])playerInfo.gFloorVisibilityList.ToBuiltin(typeof(TileInfo));
		Vector3 rayDirection = default(Vector3);
		float rayLength = default(float);
		Transform currentTile = gDM.getTileAtPosition(new Vector2(UnityBuiltins.parseInt(Mathf.Round((0f - transform.position.z) / 10f)), UnityBuiltins.parseInt(Mathf.Round(transform.position.x / 10f))));
		Vector3 fromTopLeft = new Vector3(currentTile.position.x - 4.9f, 7.75f, currentTile.position.z + 4.9f);
		Vector3 fromTopRight = new Vector3(currentTile.position.x + 4.9f, 7.75f, currentTile.position.z + 4.9f);
		Vector3 fromBottomRight = new Vector3(currentTile.position.x + 4.9f, 7.75f, currentTile.position.z - 4.9f);
		Vector3 fromBottomLeft = new Vector3(currentTile.position.x - 4.9f, 7.75f, currentTile.position.z - 4.9f);
		Vector3 toTopLeft = default(Vector3);
		Vector3 toTopRight = default(Vector3);
		Vector3 toBottomRight = default(Vector3);
		Vector3 toBottomLeft = default(Vector3);
		bool isInFogOfWarPath = default(bool);
		for (int tileIndex = playerInfo.gFloorVisibilityList.length - 1; tileIndex >= 0; tileIndex--)
		{
			isInFogOfWarPath = false;
			TileInfo floorTile = floorTiles[tileIndex];
			if (floorTile.gInitiallyVisible)
			{
				playerInfo.gFloorVisibilityList.RemoveAt(tileIndex);
				continue;
			}
			Vector3 floorPosition = floorTile.transform.position;
			toTopLeft = new Vector3(floorPosition.x - 4.9f, 7.75f, floorPosition.z + 4.9f);
			toTopRight = new Vector3(floorPosition.x + 4.9f, 7.75f, floorPosition.z + 4.9f);
			toBottomRight = new Vector3(floorPosition.x + 4.9f, 7.75f, floorPosition.z - 4.9f);
			toBottomLeft = new Vector3(floorPosition.x - 4.9f, 7.75f, floorPosition.z - 4.9f);
			if (Mathf.RoundToInt(fromTopLeft.x / 10f) == Mathf.RoundToInt(transform.position.x / 10f) && Mathf.RoundToInt(fromTopLeft.z / 10f) == Mathf.RoundToInt(transform.position.z / 10f))
			{
				rayDirection = (toTopLeft - fromTopLeft).normalized;
				rayLength = Vector3.Distance(fromTopLeft, toTopLeft);
				if (!Physics.Raycast(fromTopLeft, rayDirection, rayLength, layerMask))
				{
					isInFogOfWarPath = true;
				}
			}
			if (!isInFogOfWarPath && Mathf.RoundToInt(fromTopRight.x / 10f) == Mathf.RoundToInt(transform.position.x / 10f) && Mathf.RoundToInt(fromTopRight.z / 10f) == Mathf.RoundToInt(transform.position.z / 10f))
			{
				rayDirection = (toTopRight - fromTopRight).normalized;
				rayLength = Vector3.Distance(fromTopRight, toTopRight);
				if (!Physics.Raycast(fromTopRight, rayDirection, rayLength, layerMask))
				{
					isInFogOfWarPath = true;
				}
			}
			if (!isInFogOfWarPath && Mathf.RoundToInt(fromBottomRight.x / 10f) == Mathf.RoundToInt(transform.position.x / 10f) && Mathf.RoundToInt(fromBottomRight.z / 10f) == Mathf.RoundToInt(transform.position.z / 10f))
			{
				rayDirection = (toBottomRight - fromBottomRight).normalized;
				rayLength = Vector3.Distance(fromBottomRight, toBottomRight);
				if (!Physics.Raycast(fromBottomRight, rayDirection, rayLength, layerMask))
				{
					isInFogOfWarPath = true;
				}
			}
			if (!isInFogOfWarPath && Mathf.RoundToInt(fromBottomLeft.x / 10f) == Mathf.RoundToInt(transform.position.x / 10f) && Mathf.RoundToInt(fromBottomLeft.z / 10f) == Mathf.RoundToInt(transform.position.z / 10f))
			{
				rayDirection = (toBottomLeft - fromBottomLeft).normalized;
				rayLength = Vector3.Distance(fromBottomLeft, toBottomLeft);
				if (!Physics.Raycast(fromBottomLeft, rayDirection, rayLength, layerMask))
				{
					isInFogOfWarPath = true;
				}
			}
			if (isInFogOfWarPath)
			{
				floorTile.gInitiallyVisible = true;
				floorTile.renderer.enabled = true;
				gDM.SaveFogVisibility(floorTile.gGridPos);
				playerInfo.gFloorVisibilityList.RemoveAt(tileIndex);
				floorTile.EnableTileObject(true);
				RevealSurroundingWalls((int)(floorTile.gGridPos.x - 1f), (int)floorTile.gGridPos.y);
				RevealSurroundingWalls((int)(floorTile.gGridPos.x + 1f), (int)floorTile.gGridPos.y);
				RevealSurroundingWalls((int)floorTile.gGridPos.x, (int)(floorTile.gGridPos.y - 1f));
				RevealSurroundingWalls((int)floorTile.gGridPos.x, (int)(floorTile.gGridPos.y + 1f));
				RevealSurroundingWalls((int)(floorTile.gGridPos.x + 1f), (int)(floorTile.gGridPos.y + 1f));
				RevealSurroundingWalls((int)(floorTile.gGridPos.x + 1f), (int)(floorTile.gGridPos.y - 1f));
				RevealSurroundingWalls((int)(floorTile.gGridPos.x - 1f), (int)(floorTile.gGridPos.y + 1f));
				RevealSurroundingWalls((int)(floorTile.gGridPos.x - 1f), (int)(floorTile.gGridPos.y - 1f));
			}
		}
	}

	/// <summary>
	/// A wall at the position is simply made visible. Otherwise the tile is revealed and saved only
	/// if it holds a secret door; plain floor neighbours stay hidden.
	/// </summary>
	public virtual void RevealSurroundingWalls(int x, int y)
	{
		WallInfo wallInfo = null;
		SecretDoorInfo secretDoorInfo = null;
		TileInfo tileInfo = null;
		Transform entity = null;
		wallInfo = gDM.GetWallAtPosition(new Vector2(x, y));
		if (wallInfo)
		{
			wallInfo.SetFogVisibility(true);
			return;
		}
		tileInfo = gDM.GetTileInfoAtPosition(new Vector2(y, x));
		if (!tileInfo)
		{
			return;
		}
		entity = tileInfo.getEntity();
		secretDoorInfo = ((!entity) ? null : ((SecretDoorInfo)entity.GetComponent(typeof(SecretDoorInfo))));
		if (secretDoorInfo)
		{
			tileInfo.renderer.enabled = true;
			tileInfo.gInitiallyVisible = true;
			tileInfo.EnableTileObject(true);
			gDM.SaveFogVisibility(tileInfo.gGridPos);
		}
	}

	public virtual void Patrol()
	{
		if (followingPath)
		{
			MoveTowards(waypointPosition);
		}
	}

	/// <summary>
	/// Sight and fog are rechecked only when the walk ended on its own, since a stop request
	/// already did so in PathUpdate. Outside the player turn, an entity with no attack pending and
	/// no escort role either passes control on, or uses its last attack, the appended defend, on
	/// itself when it can defend and is not yet defending.
	/// </summary>
	public virtual void StopPath()
	{
		Time.timeScale = 1f;
		speed = defaultSpeed;
		setPosition(transform.position);
		if (!bStopMove)
		{
			gDM.CheckEnemySight(false);
			if (!IsEnemy && PlayerPrefsScript.bFogOfWar)
			{
				FogOfWarCheck();
			}
		}
		myCollider.active = true;
		followingPath = false;
		bStopMove = false;
		points = null;
		animation.CrossFade("Idle01");
		gDM.FinalizePath();
		EscortBehavior escortBehavior = (EscortBehavior)GetComponent(typeof(EscortBehavior));
		if (escortBehavior || makingAttack || finalizingAttack || gDM.bPlayerTurn)
		{
			return;
		}
		if (!bCanDefend || HasDefendStatus())
		{
			gDM.cycleEntity(true);
			return;
		}
		setCurrentAttackIndex(getNumAttacks() - 1);
		MakeAttack(transform, GetTile(), 0);
	}

	/// <summary>
	/// Snaps the position to the rounded x and z of the final waypoint before committing it, then
	/// ends the turn the same way StopPath does.
	/// </summary>
	public virtual void Stop()
	{
		Time.timeScale = 1f;
		speed = defaultSpeed;
		myCollider.active = true;
		followingPath = false;
		transform.position = new Vector3(UnityBuiltins.parseInt(Mathf.Round(waypointPosition.x)), transform.position.y, UnityBuiltins.parseInt(Mathf.Round(waypointPosition.z)));
		setPosition(transform.position);
		points = null;
		animation.CrossFade("Idle01");
		gDM.FinalizePath();
		EscortBehavior escortBehavior = (EscortBehavior)GetComponent(typeof(EscortBehavior));
		if (escortBehavior || makingAttack || finalizingAttack || gDM.bPlayerTurn)
		{
			return;
		}
		if (!bCanDefend || HasDefendStatus())
		{
			gDM.cycleEntity(true);
			return;
		}
		setCurrentAttackIndex(getNumAttacks() - 1);
		MakeAttack(transform, GetTile(), 0);
	}

	/// <summary>
	/// Within 1 degree the entity counts as facing and any pending attack starts. Otherwise it
	/// turns by rotationSpeed / timeScale * tempTime per frame, for example 10 / 1 * 0.04 = 0.4,
	/// with pitch and roll removed.
	/// </summary>
	public virtual void RotateTowards(Vector3 position)
	{
		float amt = tempTime;
		Vector3 forward = position - transform.position;
		forward.y = 0f;
		if (!(Vector3.Angle(transform.forward, forward) >= 1f))
		{
			if (makingAttack)
			{
				AttackShapes currentAttackShape = getCurrentAttackShape();
				if (currentAttackShape == AttackShapes.Charge)
				{
					StartCoroutine_Auto(InitiateCharge());
				}
				else
				{
					animation.Play(GetAttackAnimString(getCurrentAttackIndex()));
					animation.PlayQueued("Idle01");
					ToggleTrailRenderers(true, getCurrentAttack().trailRenderer);
				}
			}
			facingTarget = true;
		}
		else
		{
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(forward), rotationSpeed / Time.timeScale * amt);
			transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
		}
	}

	/// <summary>
	/// Starts the pending attack without turning, for use once a turn has been driven from outside,
	/// and clears currentlyRotating.
	/// </summary>
	public virtual void RotateTowards2()
	{
		if (makingAttack)
		{
			AttackShapes currentAttackShape = getCurrentAttackShape();
			if (currentAttackShape == AttackShapes.Charge)
			{
				StartCoroutine_Auto(InitiateCharge());
			}
			else
			{
				animation.Play(GetAttackAnimString(getCurrentAttackIndex()));
				animation.PlayQueued("Idle01");
				ToggleTrailRenderers(true, getCurrentAttack().trailRenderer);
			}
		}
		facingTarget = true;
		currentlyRotating = false;
	}

	/// <summary>
	/// A zero distance ends the walk. The slerp factor rotationSpeed (10) is above 1, so the entity
	/// faces its direction at once. The blend grows by speed/10 per second, 4 at 60 fps and 3
	/// otherwise, so one segment takes 0.25 or about 0.33 seconds; the first call of a segment
	/// resets it to 0.
	/// </summary>
	public virtual void MoveTowards(Vector3 position)
	{
		Vector3 direction = position - transform.position;
		direction.y = 0f;
		float distance = Vector3.Distance(position, new Vector3(transform.position.x, 0f, transform.position.z));
		if (distance == 0f)
		{
			Stop();
			return;
		}
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(direction), rotationSpeed);
		transform.eulerAngles = new Vector3(0f, transform.eulerAngles.y, 0f);
		speed = ((Application.targetFrameRate != 60) ? 30f : 40f);
		timeToTake += Time.deltaTime * (speed / 10f);
		if (!isTweening)
		{
			timeToTake = 0f;
			timeToTake2 = 2f;
			speedX = 0f;
			speedZ = 0f;
			isTweening = true;
		}
		float x = Mathf.Lerp(sourcePos.x, waypointPosition.x, timeToTake);
		float z = Mathf.Lerp(sourcePos.z, waypointPosition.z, timeToTake);
		transform.position = new Vector3(x, transform.position.y, z);
		timeToTake2 -= Time.deltaTime;
		animation.Play("Walk");
		gDM.targetXYChanged = true;
	}

	/// <summary>
	/// Routes a path result by what asked for it: a path-cache scan, a target-cache scan, or a
	/// single move, ranged or blocked-path search. Steps are points.Length - 1; for example 5
	/// points are 4 steps, which is out of range with 3 movement.
	/// </summary>
	public virtual void PathComplete(Vector3[] points)
	{
		EnemyBehavior enemyBehavior = (EnemyBehavior)GetComponent(typeof(EnemyBehavior));
		EscortBehavior escortBehavior = (EscortBehavior)GetComponent(typeof(EscortBehavior));
		Seeker seeker = null;
		Vector3 startPoint = default(Vector3);
		Vector3 endPoint = default(Vector3);
		CachedPath cachedPath = null;
		TileInfo tileInfo = null;
		if (gBuildPathCacheIndex >= 0)
		{
			cachedPath = (CachedPath)gPathCache[gBuildPathCacheIndex];
			cachedPath.pathPoints = points;
			tileInfo = (TileInfo)cachedPath.pathTransform.GetComponent(typeof(TileInfo));
			// Empty results mark the path blocked and long ones out of range, unless the tile
			// holds a detected trap; then the next cache entry is scanned.
			if (points != null && (points.Length != 0 || gDM.TestTileForDetectedTraps(tileInfo)))
			{
				if (points.Length - 1 > getMovement() && !gDM.TestTileForDetectedTraps(tileInfo))
				{
					cachedPath.pathOutOfRange = true;
				}
			}
			else
			{
				cachedPath.pathBlocked = true;
			}
			ScanPossibleCachedPath();
			return;
		}
		if (gBuildTargetCacheIndex >= 0)
		{
			cachedPath = (CachedPath)gTargetCache[gBuildTargetCacheIndex];
			tileInfo = (TileInfo)cachedPath.pathTransform.GetComponent(typeof(TileInfo));
			Transform tileObject = tileInfo.GetTileObject();
			Transform entity = gDM.GetEntity();
			EntityInfo entityInfo = (!tileObject) ? null : ((EntityInfo)tileObject.GetComponent(typeof(EntityInfo)));
			InteractiveStaticInfo interactiveStaticInfo = (!tileObject) ? null : ((InteractiveStaticInfo)tileObject.GetComponent(typeof(InteractiveStaticInfo)));
			// Closes the node opened in ScanPossibleCachedTarget, except on the entity's own tile
			// or the active entity's tile.
			if (entityInfo != this && tileObject != entity)
			{
				gDM.EnableNodeAtPosition(cachedPath.pathTransform.position, false, 4, entityInfo);
			}
			cachedPath.pathPoints = points;
			if (points == null || points.Length == 0)
			{
				cachedPath.pathBlocked = true;
			}
			else if (!gDM.bFreeMove && points.Length - 1 > getMovement() + ((!interactiveStaticInfo) ? 1 : 0))
			{
				cachedPath.pathOutOfRange = true;
			}
			else if (entityInfo)
			{
				attackStats currentAttack = getCurrentAttack();
				if (currentAttack != null && currentAttack.statusEffect != null && currentAttack.statusEffect.statusType == statusEffects.DISARM)
				{
					cachedPath.pathValid = false;
				}
			}
			ScanPossibleCachedTarget();
		}
		else
		{
			if (curHealth <= 0)
			{
				return;
			}
			// A two-point path with both points equal means standing still and becomes a single
			// point.
			if (points != null && points.Length == 2 && points[0] == points[1])
			{
				Vector3 singlePoint = points[0];
				points = new Vector3[1];
				points[0] = singlePoint;
			}
			if (enemyBehavior && enemyBehavior.gCurrentState == EnemyStates.Patrol)
			{
				enemyBehavior.TakePatrolPath(points);
			}
			else if (enemyBehavior && !enemyBehavior.HasTarget())
			{
				if (bSeekingRanged)
				{
					TestPossibleRangedPath(points);
				}
				else if (bSeekingBlocked)
				{
					bSeekingBlocked = false;
					gBlockedTarget = TestBlockedPath(points);
					if (gBlockedTarget)
					{
						seeker = (Seeker)GetComponent(typeof(Seeker));
						startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
						endPoint = new Vector3(gBlockedTarget.transform.position.x, 0f, gBlockedTarget.transform.position.z);
						seeker.grid = ((!IsFlying) ? 0 : 3);
						seeker.StartPath(startPoint, endPoint);
					}
					else
					{
						StartCoroutine_Auto(enemyBehavior.TestPossiblePath(points, gBlockedTarget));
					}
				}
				else
				{
					// An empty path for an enemy starts a blocked-path scan toward its current
					// test target; the blocked target is cleared after either branch.
					if (points != null && points.Length == 0)
					{
						if (!gBlockedTarget)
						{
							gBlockedTarget = enemyBehavior.GetCurrentTestTarget();
						}
						ScanBlockedPath(gBlockedTarget);
					}
					else
					{
						StartCoroutine_Auto(enemyBehavior.TestPossiblePath(points, gBlockedTarget));
					}
					gBlockedTarget = null;
				}
			}
			else if (escortBehavior && !escortBehavior.HasTarget())
			{
				if (bSeekingBlocked)
				{
					bSeekingBlocked = false;
					gBlockedTarget = TestBlockedPath(points);
					if (gBlockedTarget)
					{
						seeker = (Seeker)GetComponent(typeof(Seeker));
						startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
						endPoint = new Vector3(gBlockedTarget.transform.position.x, 0f, gBlockedTarget.transform.position.z);
						seeker.grid = 0;
						seeker.StartPath(startPoint, endPoint);
					}
					else
					{
						escortBehavior.TestPossiblePath(points, gBlockedTarget);
					}
				}
				else
				{
					if (points != null && points.Length == 0)
					{
						if (!gBlockedTarget)
						{
							gBlockedTarget = escortBehavior.GetCurrentTestTarget();
						}
						ScanBlockedPath(gBlockedTarget);
					}
					else
					{
						escortBehavior.TestPossiblePath(points, gBlockedTarget);
					}
					gBlockedTarget = null;
				}
			}
			else if (bSeekingRanged)
			{
				TestPossibleRangedPath(points);
			}
			else if (bSeekingBlocked)
			{
				bSeekingBlocked = false;
				gBlockedTarget = TestBlockedPath(points);
				if (gBlockedTarget)
				{
					seeker = (Seeker)GetComponent(typeof(Seeker));
					startPoint = new Vector3(transform.position.x, 0f, transform.position.z);
					endPoint = new Vector3(gBlockedTarget.transform.position.x, 0f, gBlockedTarget.transform.position.z);
					int grid;
					if (IsFlying)
					{
						grid = 3;
					}
					else
					{
						grid = ((!IsEnemy && escortBehavior == null) ? 1 : 0);
					}
					seeker.grid = grid;
					seeker.StartPath(startPoint, endPoint);
				}
				else
				{
					gDM.drawMovePath(points);
				}
			}
			else
			{
				// A null result from PathError is also passed to drawMovePath; only an empty array
				// starts a blocked-path scan toward the selection.
				if (points == null || points.Length != 0)
				{
					gDM.drawMovePath(points, gBlockedTarget != null);
				}
				else
				{
					if (!gBlockedTarget)
					{
						gBlockedTarget = gDM.GetSelected();
					}
					if (gBlockedTarget)
					{
						ScanBlockedPath(gBlockedTarget);
					}
				}
				gBlockedTarget = null;
			}
		}
	}

	public virtual void PathError()
	{
		PathComplete(null);
	}

	/// <summary>
	/// Queued text appears right away if the last one showed at least 0.6 seconds ago.
	/// </summary>
	public virtual void AddOverheadParticle(string textToDisplay, Color theColor)
	{
		gParticleStrings.Push(textToDisplay);
		gParticleColors.Push(theColor);
		UpdateOverheadParticles();
	}

	/// <summary>
	/// Shows at most one queued text each 0.6 seconds, and Update keeps draining the queue. Three
	/// effects applied together show at about 0, 0.6 and 1.2 seconds.
	/// </summary>
	public virtual void UpdateOverheadParticles()
	{
		if (!(Time.time < gParticleTimer + 0.6f))
		{
			gParticleTimer = Time.time;
			if (gParticleStrings.length > 0)
			{
				string text = (string)gParticleStrings[0];
				gParticleStrings.RemoveAt(0);
				Color theColor = (Color)gParticleColors[0];
				gParticleColors.RemoveAt(0);
				OverheadTextManager textManager = gDM.GetTextManager();
				if (textManager)
				{
					textManager.DisplayCombatText(transform, text, theColor);
				}
			}
		}
	}

	/// <summary>
	/// Durations tick down from the end of the list backward, then health is capped again in case a
	/// health flask expired, and the attack flag and full movement are restored. A stun only clears
	/// the flag here; its entry stays until its duration ends.
	/// </summary>
	public virtual void EndTurn()
	{
		for (int statusIndex = gCurrentStatus.length - 1; statusIndex >= 0; statusIndex--)
		{
			DecrementStatusDuration(statusIndex);
		}
		if (curHealth > getHealthMax())
		{
			curHealth = getHealthMax();
		}
		bHasAttacked = false;
		curMovement = stats.movement + GetCurrentFlaskEffect(4) - GetEffectOfType(statusEffects.ICE) + GetCurrentBuffEffect(4);
		if (IsStunned())
		{
			SetStunned(false);
		}
	}

	/// <summary>
	/// A living entity that is selected as a target forwards the selection to the tile at its grid
	/// position.
	/// </summary>
	public override bool OnObjectSelected(bool selectTarget)
	{
		if (gDM != null && getHealth() > 0 && selectTarget)
		{
			Transform tile = gDM.getTileAtPosition(gGridPos);
			if (tile != null)
			{
				return gDM.SelectTile(tile, (curHealth <= 0) ? null : transform);
			}
		}
		return false;
	}

	/// <summary>
	/// attackSound is index-aligned with attacks, which AddDefenseAbility keeps true by padding it.
	/// </summary>
	public virtual void PlayAttackSound()
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.attackSound[getCurrentAttackIndex()])
		{
			audio.PlayOneShot(sounds.attackSound[getCurrentAttackIndex()]);
		}
	}

	/// <summary>
	/// 0 plays the pre-attack sound; any other value plays the current attack's sound, as
	/// InitiateCharge does.
	/// </summary>
	public virtual void PlayChargeSound(int which)
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (which == 0)
		{
			audio.PlayOneShot(sounds.preAttackSound);
		}
		else if (sounds.attackSound[getCurrentAttackIndex()])
		{
			audio.PlayOneShot(sounds.attackSound[getCurrentAttackIndex()]);
		}
	}

	public virtual void PlayGotHitSound()
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.gotHitSound)
		{
			audio.PlayOneShot(sounds.gotHitSound);
		}
	}

	public virtual void PlayIdleSound()
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.idleSound)
		{
			audio.PlayOneShot(sounds.idleSound);
		}
	}

	public virtual void PlayJumpSound()
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.attackSound[getCurrentAttackIndex()])
		{
			audio.PlayOneShot(sounds.jumpSound);
		}
	}

	public virtual void PlayWalkSound()
	{
		audio.volume = PlayerPrefsScript.soundVol;
		if (sounds.walkSound)
		{
			audio.PlayOneShot(sounds.walkSound);
		}
	}

	public virtual void Actor_SuperSpit()
	{
	}

	public virtual void EmitWalkDust()
	{
		if (walkDust && gDM.bEmitWalkDust)
		{
			UnityEngine.Object.Instantiate(walkDust, new Vector3(transform.position.x, transform.position.y, transform.position.z), walkDust.transform.rotation);
		}
	}

	/// <summary>
	/// With no specific trail every trail is switched; otherwise only trails whose parent is that
	/// object.
	/// </summary>
	public virtual void ToggleTrailRenderers(bool onOff, GameObject specificTrail)
	{
		for (int trailIndex = 0; trailIndex < slashFX.Length; trailIndex++)
		{
			TrailRenderer trailRenderer = slashFX[trailIndex];
			if (!specificTrail || specificTrail == trailRenderer.transform.parent.gameObject)
			{
				trailRenderer.gameObject.active = onOff;
			}
		}
	}

	public virtual void ToggleLights(bool onOff)
	{
		Component[] lights = transform.GetComponentsInChildren(typeof(Light), true);
		GameObject lightObject = default(GameObject);
		EnemyBehavior enemyBehavior = default(EnemyBehavior);
		for (int lightIndex = 0; lightIndex < lights.Length; lightIndex++)
		{
			lightObject = ((Light)lights[lightIndex]).gameObject;
			enemyBehavior = (EnemyBehavior)gameObject.GetComponent(typeof(EnemyBehavior));
			if (onOff)
			{
				lightObject.active = gDungeon.bHdVersion;
			}
			if (enemyBehavior)
			{
				lightObject.active = onOff;
			}
			else
			{
				lightObject.active = (!onOff && !bEntityHidden);
			}
		}
	}
}
