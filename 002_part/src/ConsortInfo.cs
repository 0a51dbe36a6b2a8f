/*
 * Damage handling for an entity that cannot drop below 1 health. Hits on an entity at 0 or below
 * are ignored, and a hit that would reach 0 leaves it at 1 and posts a localized message.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;
using Boo.Lang.Runtime;

[Serializable()]
public class ConsortInfo : EntityInfo {
	public override void TakeDamage (int damage, bool playImpact)
	{
		if(curHealth <= 0)
		{
			return;
		}
		curHealth -= damage;
		if(curHealth <= 0)
		{
			// Example: 10 health and 15 damage leave 1 health.
			curHealth = 1;
			gDM.myGUI.AddMessage(DMLocalization.instance.GetLocalizationText(DMLocalization.TABLE.LEVELTEXT, 83));
		}
		UpdateHealthBar();
		// only play the got hurt if you take damage
		if(damage > 0)
		{
			animation.CrossFade("Got Hit");
			animation.PlayQueued("Idle01", QueueMode.CompleteOthers);
			
			if(bGotHitEmitter)
			{
				if(playImpact)
				{
					int i = 0;
					for(i = 0; i < gGotHitEmitters.Length; i += 1)
					{
						gGotHitEmitters[i].Emit();
					}
				}
			}
		}
		
		// Negative damage heals, and the result is capped at maximum health.
		if(curHealth > getHealthMax())
			curHealth = getHealthMax();
	}
}
