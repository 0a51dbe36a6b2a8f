/*
 * Prepares one level layer's direct children when linked. Each child's ObjectInfo is bound to gDM
 * and this dungeon. Inactive children are then kept inactive. Active children have their effects
 * switched off before their position is stored. When gDM is set, children of levelLayer[2] and
 * levelLayer[4] are also registered with it.
 */
using UnityEngine;
using System;
#pragma warning disable 219
#pragma warning disable 168
[Serializable]
public class NMDungeon : Dungeon {
	
	public NMDungeon () {
	}
	
	public override void linkObjects (Transform parentLayer) {
		// Only direct children of parentLayer are visited; objects nested deeper are not linked.
		foreach (Transform child in parentLayer) {
			ObjectInfo objInfo; objInfo = (ObjectInfo)child.GetComponent(typeof(ObjectInfo));
			// Inactive children still get setDM, then their whole subtree is forced inactive.
			if (!child.gameObject.activeSelf) {
				objInfo.setDM(gDM, this);
				child.gameObject.SetActiveRecursively(false);
			}
			else {
				child.gameObject.SetActiveRecursively(true);
				Component[] lights;
				// Light objects under an active child are switched off, as are the entity's slash
				// trails and any generator's electricity.
				lights = child.GetComponentsInChildren(typeof(Light));
				foreach (Light light in lights) {
					GameObject gVFX;
					gVFX = light.gameObject;
					gVFX.active = false;
				}
				EntityInfo eInfo;
				eInfo = (EntityInfo)child.GetComponent(typeof(EntityInfo));
				if (eInfo) {
					foreach (TrailRenderer effects in eInfo.slashFX) {
						effects.gameObject.active = false;
					}
				}
				GeneratorInfo genInfo; genInfo = (GeneratorInfo)child.GetComponent(typeof(GeneratorInfo));
				if(genInfo) {
					genInfo.DisableElectricity();
				}
				// Children without ObjectInfo are logged and skipped, so they get no position or
				// registration; the visual steps above have already run for them.
				if ((objInfo == null)) {
					Debug.Log((child + " does not have objectInfo"));
					continue;
				}
				objInfo.setDM(gDM, this);
				objInfo.setPosition(child.position);
				// The first match is registered: EntityInfo, then DoorInfo, then SecretDoorInfo; a
				// child with none of these is not registered.
				if (((parentLayer == levelLayer[2]) && gDM)) {
					EntityInfo entInfo;
					entInfo = (EntityInfo)child.GetComponent(typeof(EntityInfo));
					if (entInfo) {
						gDM.registerEntity(child.transform);
					}
					else {
						DoorInfo doorInfo; doorInfo = (DoorInfo)child.GetComponent(typeof(DoorInfo));
						if(doorInfo) {
							gDM.registerDoor(doorInfo);
						}
						else {
							SecretDoorInfo secInfo; secInfo = (SecretDoorInfo)child.GetComponent(typeof(SecretDoorInfo));
							if(secInfo) {
								gDM.registerDoor(secInfo);
							}
						}
					}
				}
				else if (((parentLayer == levelLayer[4]) && gDM)) {
					ChestInfo chestInfo; chestInfo = (ChestInfo)child.GetComponent(typeof(ChestInfo));
					if(chestInfo) {
						gDM.registerChest(chestInfo);
					}
					else {
						InteractiveStaticInfo interactive; interactive = (InteractiveStaticInfo)child.GetComponent(typeof(InteractiveStaticInfo));
						if(interactive) {
							gDM.registerChest(interactive);
						}
					}
				}
			}
		}
	}
}
