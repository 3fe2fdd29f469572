/*
 * Each test builds a fresh Example scene, runs frames with Object.Step or Example.Run, and checks
 * weapon behaviour by what appears in the scene. It looks at health, positions, the muzzle flash,
 * sound objects found by name, and Shot.count and Shot.last. The constructor clears the stub's
 * shared object list and held buttons, wakes the new scene in one frame and zeroes Shot.count, so
 * each count starts from the test's own shots. Fire equips a weapon and holds Fire1 for exactly
 * one frame.
 */
using UnityEngine;
using UnityEngine.Events;
using Xunit;

/// <summary>
/// One test for each use of the weapon, on the example's scene, with the rules that they rest on.
/// </summary>
public class WeaponTests
{
	readonly Example s;

	public WeaponTests()
	{
		// GameObject.all and Input.held are static, so without clearing them, objects and buttons
		// from an earlier test would keep being stepped and read.
		GameObject.Clear();
		Input.held.Clear();
		s = new Example();
		Object.Step(0.02f);
		Shot.count = 0;
	}

	void Fire(WeaponType weapon)
	{
		s.manager.SetWeapon(weapon);
		Input.held.Add("Fire1");
		Object.Step(0.02f);
		Input.held.Clear();
	}

	[Fact]
	public void EquipCopiesThePrefabAndMovesTheMuzzleFlash()
	{
		WeaponType first = s.manager.currentWeaponInstance;
		Renderer flash = s.manager.muzzleFlash.GetComponent<MeshRenderer>();
		Assert.Same(s.manager.weaponPivot, first.transform.parent);
		Assert.Same(first.transform, first.endOfBarrel.parent);
		Assert.Equal(0f, (first.endOfBarrel.position - flash.transform.position).magnitude, 4);
		Assert.Same(s.manager.defaultMuzzleFlash, flash.material.GetTexture("_MainTex"));
		// Looked up before the switch, and possibly null; the later NotSame shows that equipping
		// raycast leads to a shotgunReload object other than this one within a frame.
		GameObject reload = GameObject.Find("shotgunReload");
		s.raycast.muzzleFlashOverride = new Texture();
		s.manager.SetWeapon(s.raycast);
		// The old copy is already gone, since the stub destroys at once.
		Assert.False(first);
		Assert.Same(s.raycast.muzzleFlashOverride, flash.material.GetTexture("_MainTex"));
		Object.Step(0.02f);
		Assert.NotSame(reload, GameObject.Find("shotgunReload"));
	}

	[Fact]
	public void HoldingFireShootsUntilReleasedAndPauseFreezes()
	{
		Input.held.Add("Fire1");
		Example.Run(0.5f);
		// Half a second is 25 frames, and with melee held three shots come in that time.
		Assert.Equal(3, Shot.count);
		s.manager.SetWeapon(s.raycast);
		GameManager.instance.paused = true;
		Vector3 recoiled = s.manager.weaponRecoilPivot.localPosition;
		Example.Run(0.5f);
		// Paused for 25 frames: no new shot fires and the recoil pivot does not move.
		Assert.Equal((3, recoiled), (Shot.count, s.manager.weaponRecoilPivot.localPosition));
		GameManager.instance.paused = false;
		Input.held.Clear();
		Example.Run(1f);
		Assert.Equal(3, Shot.count);
	}

	[Fact]
	public void RaycastDamagesPushesAndStretchesTheBeamToTheHit()
	{
		Fire(s.raycast);
		// One hit takes 4 from 100. The beam length checked next is √(0.3² + 0.3² + 2.7²) = √7.47
		// ≈ 2.733.
		Assert.Equal(96f, s.target.health);
		// From the barrel, (0.3, 1.2, 0.8), to the target's front, (0, 1.5, 3.5).
		Assert.Equal(2.733f, Shot.last.localScale.z, 3);
		Example.Run(0.5f);
		// With a push of about 2 along the shot, kept at 1 - 8 × 0.02 = 0.84 of itself each frame,
		// the drift sums to 0.04 / 0.16 = 0.25, which takes the target to about z 4.25.
		Assert.True(s.target.transform.position.z > 4.2f);

		// Health one level up, on the parent of the collider hit, by a weapon with no barrel end.
		s.raycast.endOfBarrel = null;
		// Body has Health but no collider; its child Part at z 2 stands in front of the target, so
		// the ray stops at Part and finds Health on its parent.
		Health body = Example.Make("Body", null, new Vector3(0f, 1.5f, 2f)).AddComponent<Health>();
		GameObject part = Example.Make("Part", body.transform, Vector3.zero);
		part.layer = Example.TargetLayer;
		part.AddComponent<Collider>();
		Fire(s.raycast);
		Assert.Equal((96f, 96f), (s.target.health, body.health));
	}

	[Fact]
	public void MeleeDamagesTheBoxWithoutMuzzleFlash()
	{
		Fire(s.melee);
		Assert.Equal(96f, s.target.health);
		// The melee effect is made under the player's camera.
		Assert.Same(s.player.playerCamera.transform, Shot.last.parent);
		Assert.False(s.manager.muzzleFlash.activeSelf);
	}

	[Fact]
	public void ProjectileTakesTheWeaponsStatsAndHitsTheTarget()
	{
		s.projectile.colorOverride = new Color();
		s.projectile.projectileSpinSpeed = 100f;
		Fire(s.projectile);
		// The projectile copy made in the firing frame only wakes then; this extra frame runs its
		// Start and one Update, turning the sprite by 100 × 0.02 = 2 degrees.
		Object.Step(0.02f);
		Projectile proj = Shot.last.GetComponent<Projectile>();
		Assert.Equal((4f, 14f, 50f, 2f, false, 0.6f), (proj.damage, proj.speed, proj.distance, proj.knockback, proj.canHitPlayer, proj.transform.localScale.z));
		// new Color() has every channel at 0, so the override shows as alpha 0.
		Assert.Equal((0f, 2f), (proj.sprite.color.a, proj.sprite.transform.localEulerAngles.z));
		// At speed 14 the projectile moves 0.28 per frame, so the target's front at z 3.5 is about
		// ten frames from the barrel, well inside half a second.
		Example.Run(0.5f);
		Assert.Equal(96f, s.target.health);
		Assert.False(proj);
	}

	[Fact]
	public void PlayersProjectilesPassThroughThePlayer()
	{
		Health self = s.player.gameObject.AddComponent<Health>();
		s.player.gameObject.AddComponent<Collider>();
		s.player.gameObject.layer = Example.TargetLayer;
		// The muzzle at z 3 fires along -z at height 0.2, straight through the player's sphere of
		// radius 0.5 at the origin; the target at z 4 is behind it.
		Transform muzzle = Example.Make("Muzzle", null, new Vector3(0f, 0.2f, 3f)).transform;
		s.firer.FireWeapon(s.projectile, muzzle, new Vector3(0f, 0f, -1f));
		Example.Run(1f);
		Assert.Equal(100f, self.health);
		s.firer.isPlayer = false;
		s.firer.FireWeapon(s.projectile, muzzle, new Vector3(0f, 0f, -1f));
		Example.Run(1f);
		Assert.Equal(96f, self.health);
	}

	[Fact]
	public void CooldownReloadsAfterEveryThirdShotThenPlaysTheReloadSound()
	{
		Input.held.Add("Fire1");
		Example.Run(2f);
		// Two seconds of fire give three shots and no reload sound yet; the fourth shot and the
		// reload sound come within the next 0.6 s.
		Assert.Equal(3, Shot.count);
		Assert.Null(GameObject.Find("shotgunReload"));
		Example.Run(0.6f);
		Assert.Equal(4, Shot.count);
		Assert.NotNull(GameObject.Find("shotgunReload"));

		s.melee.needsToReload = false;
		s.manager.SetWeapon(s.melee);
		Example.Run(0.9f);
		// Without reloading, 0.9 s adds five shots to the four already fired.
		Assert.Equal(9, Shot.count);
	}

	[Fact]
	public void TelegraphedShotWaitsThenFiresFromTheCallback()
	{
		// The enemy stands behind the target at z 7.5 and fires back along -z, so its melee box
		// reaches the target at z 4.
		WeaponFirer enemy = Example.Make("Enemy", null, new Vector3(0f, 1.5f, 7.5f)).AddComponent<WeaponFirer>();
		enemy.telegraphShots = true;
		enemy.telegraphSound = "shotgunShot";
		enemy.targetLayer = 1 << Example.TargetLayer;
		enemy.onStartTelegraph = new UnityEvent();
		int started = 0;
		enemy.onStartTelegraph.AddListener(() => started++);
		Vector3 back = new Vector3(0f, 0f, -1f);
		// The first call only starts the telegraph; the callback makes the real shot, with no
		// further callback.
		enemy.FireWeapon(s.melee, enemy.transform, back, null, () => enemy.FireWeapon(s.melee, enemy.transform, back));
		Assert.Equal(1, started);
		Assert.False(enemy.CanFireWeapon(s.melee));
		Assert.Same(enemy.transform, GameObject.Find("shotgunShot").transform.parent);
		Example.Run(1.4f);
		// After 1.4 s the shot has not landed; by 1.6 s it has.
		Assert.Equal(100f, s.target.health);
		Example.Run(0.2f);
		Assert.Equal(96f, s.target.health);
	}

	[Fact]
	public void ShotShakesRecoilsFlashesAndPushesTheShooterBack()
	{
		s.raycast.userKnockbackAmount = 2f;
		Fire(s.raycast);
		Transform pivot = s.manager.weaponRecoilPivot, camera = s.player.playerCamera.transform;
		Assert.True(s.manager.muzzleFlash.activeSelf);
		// localEulerAngles reads angles from 0 to 360, so a pitch of -5 shows as 355, and a value
		// above 180 means a negative x angle.
		Assert.True(pivot.localPosition.z < 0f && pivot.localEulerAngles.x > 180f);
		Object.Step(0.02f);
		Assert.NotEqual(new Vector3(0f, 1.5f, 0f), camera.localPosition);
		Assert.True(s.player.transform.position.z < 0f);
		Example.Run(0.04f);
		Assert.False(s.manager.muzzleFlash.activeSelf);
		Example.Run(2f);
		// The shake falls by 5 per second down to exactly 0, where the offset is zero and the
		// camera is back at rest.
		Assert.Equal(new Vector3(0f, 1.5f, 0f), camera.localPosition);
		Assert.Equal(0f, pivot.localPosition.z, 3);
	}

	[Fact]
	public void SoundsPlayByNameWithTheirMultipliersUntilTheClipEnds()
	{
		Transform enemy = Example.Make("Enemy", null, Vector3.zero).transform;
		// Pitch 2 halves the life of the 0.8 s clip to 0.4 s, so the sound is gone within the 0.5
		// s run below.
		GameObject sound = SoundSystem.PlaySoundStatic("shotgunReload", enemy, false, 2f, 0.5f);
		AudioSource source = sound.GetComponent<AudioSource>();
		Assert.Equal((2f, 0.5f, "shotgunReload", true), (source.pitch, source.volume, source.clip.name, source.isPlaying));
		Assert.Same(enemy, sound.transform.parent);
		Assert.Null(SoundSystem.PlaySoundStatic("shotgunShot").transform.parent);
		Assert.Null(SoundSystem.PlaySoundStatic("unknown"));
		Assert.Null(SoundSystem.PlaySoundStatic(""));
		Example.Run(0.5f);
		Assert.False(sound);
	}

	[Fact]
	public void HideForEnemyHidesTheModel()
	{
		s.manager.currentWeaponInstance.HideForEnemy();
		Assert.False(s.manager.currentWeaponInstance.gameObject.activeSelf);
	}
}
