/*
 * Spawns this collectable's package model from a pool and persists its collected state in
 * PlayerPrefs under its name. despawnRespawn must run first: it places the model and enables
 * trigger handling. OnTriggerEnter then accepts only an initialised human rider outside missions
 * and screenshot mode. It saves the pickup, reports it once to CollectableManager, swaps in the
 * collected model and flashes the group's progress.
 */
using UnityEngine;

public class Collectable : MonoBehaviour {
	[HideInInspector]
	public bool alreadyCollected;
	public int myGroup;
	public string myName = "unset";

	public GameObject subObject;
	public bool spawnZombie;

	public int networkID;
	public int networkValue;

	public void despawnRespawn(bool forceOverride = false, bool overrideValue = false)
	{
		// Any stored value above zero counts as collected; a missing key reads as 0, meaning new.
		alreadyCollected = PlayerPrefs.GetInt("coll_collected_" + myName, 0) > 0;

		// bin any old subobject
		if(subObject != null)
		{
			// Returns the previous model to the pool first, so repeated calls never stack models.
			PoolManager.unMake(subObject);
			subObject = null;
		}
		if(!spawnZombie)
		{
			// if already collected, spawn in "collected" version
			bool spawn = true;
			int myGroupCapped = myGroup;

			// With overrideValue true, the group 0 new model is shown regardless of saved state;
			// with it false, nothing spawns and touches are ignored.
			if (forceOverride)
			{
				if (overrideValue)
				{
					// override
					spawn = true;
					alreadyCollected = false;
					myGroupCapped = 0;
				}
				else
				{
					spawn = false;
				}
			}

			if (spawn)
			{
				allowTriggerInputs = true;
				// For example, group 3 already collected gives the key "package_3_collected".
				subObject                = PoolManager.make("package_" + myGroupCapped + (alreadyCollected ? "_collected" : "_new"));
				subObject.transform.parent = CollectableManager.CollectablesParent;
				subObject.transform.position    = transform.position + Vector3.up;
				subObject.transform.localEulerAngles  = Vector3.zero;
				networkValue = 1;
			}
			else
			{
				allowTriggerInputs = false;
			}
		}
		else
		{
			// if its a zombie
			allowTriggerInputs = true;
			if (!alreadyCollected)
			{
				subObject = PoolManager.make("package_" + myGroup + "_new");
				subObject.transform.parent = CollectableManager.CollectablesParent;
				subObject.transform.position = transform.position + Vector3.up;
			}
			else
			{
				GetComponent<Collider>().enabled = false;
				subObject = PoolManager.make("package_" + myGroup + "_new");
				subObject.transform.parent = CollectableManager.CollectablesParent;
				subObject.transform.position = transform.position + Vector3.up;
			}

			// The zombie copy always shows the new model and loses its collider, so it never
			// registers a touch.
			Destroy(GetComponent<Collider>());
			enabled = false;
		}
	}

	/// <summary>
	/// Stays false until a spawn happens, which blocks touches before the first despawnRespawn.
	/// </summary>
	bool allowTriggerInputs;
	public void OnTriggerEnter(Collider coll)
	{
		if (ClearSettings.hasBeenInScreenieMode) return;
		if(MissionManager.currentMission != null) return;
		if (!allowTriggerInputs) return; // haven't done initial spawn!

		// must be a car
		Motorcycle_Controller mcc = Motorcycle_Controller.getMCFromParent(coll.transform);
		if (mcc == null) return;

		if (mcc.isAI) return;

		if (mcc != null && !mcc.hasInitialised) return;
		// must be spawned in
		if(subObject == null) return;

		// Snapshot taken before the flag is set, so a package collected in an earlier session is
		// not counted again.
		bool alreadyIterated = alreadyCollected;
		// collectables only relevant to player car
		bool despawn = true;
		if(Motorcycle_Controller.playerCar != null)
		{
				alreadyCollected = true;

			if(despawn)
			{
				PlayerPrefs.SetInt("coll_collected_" + myName, 1);
				PlayerPrefs.Save();
			}

			// stops duplicates from triggers
			if(!alreadyIterated)
			{
				CollectableManager.OnCollected(myGroup, despawn);
				Puff.makeManyPuffs(transform.position, 2f);
				SoundHandler.playClip(SoundHandler.self.clip_button);
				// The flag is already true and saved, so the respawn shows the collected model.
				despawnRespawn();
			}

			if(despawn)
			{
				// Progress shows on every qualifying touch, even a repeat one, e.g. "3 of 10".
				Instructor.flash(" ", "");
				Instructor.flash(" " + CollectableManager.nameForCollectableType(myGroup) + ":", "");
				Instructor.flash("  " + TT.blue("" + CollectableManager.getCollCache(myGroup)) + TT.white(" of ") + TT.blue("" + CollectableManager.getMaxCache(myGroup)), "");
			}
		}
	}

}
