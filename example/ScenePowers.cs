// The powers part of the scene: the HUD's power button, the power characters, creepers and zombies,
// meteors, turret shots and blasts, and the lines `look` prints about them.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static partial class Scene
{
	// The code names only skin 74 (Sonic); the other power skins are this scene's choice.
	public const int DeadpoolSkin = 1, JakeSkin = 2, PrinceSkin = 3, SonicSkin = 74;

	/// <summary>
	/// Builds the power system in one pass: the manager with its hidden HUD button, the four power
	/// skins swapped into the market's items, the creeper and zombie prefabs, the meteor, turret
	/// shot and blast pools, and the meteor controller, and then adds the powers lines to `look`.
	/// RunPool adds to PoolManager.instance.prefabs, so this has to run after the pools list
	/// exists.
	/// </summary>
	static void BuildPowers ()
	{
		SpecialHabilitiesManager powers = Make ("Powers").AddComponent<SpecialHabilitiesManager> ();
		powers.powerButton = Make ("PowerButton", HUDController.instance.transform);
		// The button starts hidden, and the press handler below checks activeInHierarchy, so a
		// "power" press does nothing until the button is shown under an active HUD.
		powers.powerButton.SetActive (false);
		Buttons ["power"] = () => {
			if (Shown (powers.powerButton.activeInHierarchy))
				powers.OnClickPowerButton ();
		};

		// Deadpool gets three clips plus "idle": finishAttack lasts 1.5 s and the others 0.5 s
		// each, as set in PowersCharacter.
		PowersCharacter<DeadpoolComponent> (DeadpoolSkin, "Deadpool", "startAttack", "attacking", "finishAttack");
		JakeComponent jake = PowersCharacter<JakeComponent> (JakeSkin, "Jake");
		jake.powerDuration = 6;
		// The curve starts at 0, peaks at 1.5 halfway through and ends below zero at -0.3.
		jake.aplastarCurve = new AnimationCurve (new Keyframe (0, 0), new Keyframe (0.5f, 1.5f), new Keyframe (1, -0.3f));
		PrinceComponent prince = PowersCharacter<PrinceComponent> (PrinceSkin, "Prince", "attacking");
		prince.powerDuration = 5;
		// The sword is a child of the character, 0.5 up and 0.8 forward of its root.
		prince.espada = Make ("espada", prince.transform);
		prince.espada.tag = "espada";
		prince.espada.transform.localPosition = new Vector3 (0, 0.5f, 0.8f);
		BoxCollider blade = prince.espada.AddComponent<BoxCollider> ();
		blade.isTrigger = true;
		blade.size = new Vector3 (0.4f, 0.6f, 0.8f);
		// The sword starts inactive, so its trigger touches nothing until something turns it on.
		prince.espada.SetActive (false);
		// A null name keeps the market item's current name. Only "spin" and "idle" are added as
		// clips.
		PowersCharacter<SonicComponent> (SonicSkin, null, "spin");

		Make ("Creepers").AddComponent<CreeperManager> ();
		// Only the creeper prefab is tagged. The zombie prefab keeps its default tag.
		PowersWalker<CreeperBehaviour> ("creeper").tag = "creeper";
		PowersWalker<ZombieBehaviour> ("zombie");
		// The meteor behaviour sits on the rock child of the pooled meteor, and PowersLook finds
		// meteors by searching the pool's children.
		Make ("rock", RunPool ("meteorito").transform).AddComponent<MeteoritoBehaviour> ();
		GameObject shot = RunPool ("FuturisticShoot");
		// Shots are tagged "EnemieShoot" and carry a 0.3-unit trigger cube.
		shot.tag = "EnemieShoot";
		BoxCollider shotBox = shot.AddComponent<BoxCollider> ();
		shotBox.isTrigger = true;
		shotBox.size = Vector3.one * 0.3f;
		shot.AddComponent<FuturisticShoot> ();
		Make ("bolt", shot.transform);
		Make ("glow", shot.transform);
		RunPool ("creeperExplosion").AddComponent<ParticleSystem> ();
		RunPool ("miniExplosion").AddComponent<ParticleSystem> ();

		MeteoritoController meteors = Make ("Meteoritos").AddComponent<MeteoritoController> ();
		// The curve has keys (0, 12) and (300, 6), so its value falls from 12 at time 0 to 6 at
		// time 300.
		meteors.meteoritosOverLifeTime = RunCurve (0, 12, 300, 6);
		// The meteor timer runs out now: the controller throws one on its next frame if play would (hell, day, past row 50).
		HostEvents ["meteor"] = arg => meteors.timer = meteors.nextMeteoritoTime;
		// The zombie variant of the terrain is a setting of the scene the engine loads.
		if (Environment.GetEnvironmentVariable ("GAME_TERRAIN") == "zombie")
			TerrainBuilder.instance.currentType = TerrainBuilder.terrainTypes.zombie;

		AddLook (o => PowersLook (o, powers));
	}

	/// <summary>
	/// A power skin: the market's placeholder character made again with the power in place of the plain
	/// ControlledHabilitie (the first one found is the power), keeping its body and jump.
	/// </summary>
	static T PowersCharacter<T> (int id, string name, params string[] clips) where T : ControlledHabilitie
	{
		// id is used directly as an index into the market items, so it must be a valid index
		// there.
		MarketItemInfo info = MarketController.instance.items [id];
		GameObject old = info.characterPrefab;
		GameObject c = Prefab (old.name);
		// Only the jump curve is copied from the old prefab, which must have a
		// CharacterInformation.
		c.AddComponent<CharacterInformation> ().jumpCurve = old.GetComponent<CharacterInformation> ().jumpCurve;
		T power = c.AddComponent<T> ();
		Animation anim = c.AddComponent<Animation> ();
		// "idle" is always added after the given clips. finishAttack is 1.5 s long and every other
		// clip is 0.5 s.
		foreach (string clip in new List<string> (clips) { "idle" })
			anim.AddClip (new AnimationClip { name = clip, length = clip == "finishAttack" ? 1.5f : 0.5f }, clip);
		// Child 0 is moved each time because reparenting takes it out of old. The false keeps each
		// child's local position, so the body sits on the new root as it did before.
		while (old.transform.childCount > 0)
			old.transform.GetChild (0).SetParent (c.transform, false);
		// Old is destroyed only after its children have moved. Then the market item points at the
		// new prefab.
		UnityEngine.Object.Destroy (old);
		info.characterPrefab = c;
		if (name != null)
			info.name = name;
		// The power component is returned so the caller can set its duration and parts.
		return power;
	}

	/// <summary>A creeper or zombie: collider, skinned mesh, fuse tweens and the walking model at child 0.</summary>
	static GameObject PowersWalker<T> (string name) where T : ZombieBehaviour
	{
		GameObject go = RunPool (name);
		// This is a 0.6-unit solid box, not a trigger.
		go.AddComponent<BoxCollider> ().size = Vector3.one * 0.6f;
		T walker = go.AddComponent<T> ();
		walker.skRenderer = go.AddComponent<SkinnedMeshRenderer> ();
		walker.skRenderer.sharedMaterial = RunMaterial (name);
		// The swell and the flash both ping-pong every 0.2 s, scaling up to 1.3 and tinting toward
		// red. Both start disabled.
		TweenScale swell = go.AddComponent<TweenScale> ();
		swell.to = Vector3.one * 1.3f;
		swell.style = UITweener.Style.PingPong;
		swell.duration = 0.2f;
		TweenColor flash = go.AddComponent<TweenColor> ();
		flash.to = Color.red;
		flash.style = UITweener.Style.PingPong;
		flash.duration = 0.2f;
		swell.enabled = flash.enabled = false;
		// The model is the walker's first child, so it sits at child 0. It holds the "Andar" and
		// "Idle" clips.
		Animation walk = Make ("model", go.transform).AddComponent<Animation> ();
		walk.AddClip (RunClip ("Andar"), "Andar");
		walk.AddClip (RunClip ("Idle"), "Idle");
		return go;
	}

	static void PowersLook (TextWriter o, SpecialHabilitiesManager powers)
	{
		CrossyController player = CrossyController.instance;
		// Nothing is printed until the player has a character and a current block.
		if (player.currentCharacter == null || player.currentBlockInfo == null)
			return;
		string power = PowersName (powers.GetPower (player));
		// A shown button takes precedence: the "in use" line prints only while the button is
		// hidden.
		if (powers.powerButton.activeInHierarchy)
			o.WriteLine ("Power button: " + power);
		else if (powers.usingPower)
			o.WriteLine ("Power in use: " + power);

		int row = player.currentBlockInfo.z;
		// Seconds left equal fuseTime minus the time since the fuse was lit, clamped at 0. For
		// example, a 3 s fuse lit 1.2 s ago prints "fuse lit, 1.8 s left".
		foreach (CreeperBehaviour c in CreeperManager.instance.currentCreepers)
			PowersLookWalker (o, "creeper", c, row, c.exploding ? string.Format ("fuse lit, {0:0.0} s left", Mathf.Max (0, c.fuseTime - (Time.time - c.explodeStartTime))) : "walking");
		foreach (ZombieBehaviour z in CreeperManager.instance.currentZombies)
			PowersLookWalker (o, "zombie", z, row, z.GetComponent<Collider> ().enabled ? "walking" : "squashed");

		List<string> holes = new List<string> ();
		foreach (RowCubeInfo r in TerrainBuilder.instance.cubeList)
			foreach (CubeObjectInfo cube in r.rowCubesList)
				if (cube.cubeType == TerrainBuilder.cubeTypes.hole && cube.z >= row - 1 && cube.z <= row + 8)
					holes.Add (string.Format ("row {0} col {1} ({2} grows back)", cube.z, cube.rowIndexInList, cube.initialType));
		if (holes.Count > 0)
			o.WriteLine ("Holes: " + string.Join (", ", holes));
		// GetComponentsInChildren skips inactive objects by default, so pooled meteors and shots
		// that are waiting unused are not listed.
		foreach (MeteoritoBehaviour m in PoolManager.instance.GetComponentsInChildren<MeteoritoBehaviour> ())
			o.WriteLine ("Meteor falling on row {0} col {1}", m.targetCube.z, m.targetCube.rowIndexInList);
		foreach (FuturisticShoot s in PoolManager.instance.GetComponentsInChildren<FuturisticShoot> ())
			o.WriteLine ("Turret shot at row {0} col {1}", Mathf.RoundToInt (s.transform.position.z), Mathf.RoundToInt (s.transform.position.x));
	}

	static void PowersLookWalker (TextWriter o, string kind, ZombieBehaviour w, int row, string state)
	{
		int z = Mathf.RoundToInt (w.transform.position.z);
		// A walker is listed only within eight rows of the player, on either side.
		if (Mathf.Abs (z - row) <= 8)
			o.WriteLine ("{0} at row {1} col {2}: {3}", kind, z, Mathf.RoundToInt (w.transform.position.x), state);
	}

	static string PowersName (ControlledHabilitie power)
	{
		// The checks run in order and the first type that matches wins. Any other type, or null,
		// gives "none".
		return power is DeadpoolComponent ? "Deadpool charge" : power is JakeComponent ? "Jake stomp" : power is SonicComponent ? "Sonic dash"
			: power is PrinceComponent ? "Prince sword" : "none";
	}
}
