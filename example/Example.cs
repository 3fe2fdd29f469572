/*
 * Builds a scene in code: a player with a camera, a weapon firer and a weapon manager, three
 * weapon prefabs that differ only in fire method, a target and the ground. It then drives the
 * scene frame by frame through Object.Step. Shot sits on the effect and projectile prefabs, which
 * are inactive, so its Awake runs only on the active copies made from them. Shot.count therefore
 * counts fired effects and projectiles, and Shot.last holds the newest one. Main runs one frame so
 * every behaviour wakes, holds Fire1, and for each weapon runs one second and prints the shots,
 * the target's health and the target's position.
 */
using UnityEngine;

/// <summary>
/// On the weapons' effects and projectiles: counts the shots, and keeps the newest.
/// </summary>
public class Shot : MonoBehaviour
{
	/// <summary>
	/// The tests set this back to zero, while Main reads its difference across each second instead.
	/// </summary>
	public static int count;
	public static Transform last;

	void Awake()
	{
		count++;
		last = transform;
	}
}

/// <summary>
/// The start. Does the engine's part, as a scene would: builds a player holding a weapon, a
/// target and the ground, holds the fire button and runs frames on the engine stand-in.
/// </summary>
public class Example
{
	/// <summary>
	/// Layer numbers; the masks built from them below are 1 &lt;&lt; 8 = 256 and 1 &lt;&lt; 9 =
	/// 512.
	/// </summary>
	public const int TargetLayer = 8, GroundLayer = 9;
	public PlayerController player;
	public WeaponFirer firer;
	public WeaponManager manager;
	public Health target;
	public WeaponType raycast, melee, projectile;

	/// <summary>
	/// A prefab is kept out of play.
	/// </summary>
	public static GameObject Make(string name, Transform parent, Vector3 localPosition, bool prefab = false)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		obj.transform.localPosition = localPosition;
		// An inactive object neither wakes nor updates, so a prefab stays still until a copy of it
		// is made active.
		obj.SetActive(!prefab);
		return obj;
	}

	static WeaponType Weapon(FireMethod method, GameObject fx)
	{
		WeaponType weapon = Make(method.ToString(), null, Vector3.zero, true).AddComponent<WeaponType>();
		weapon.fireMethod = method;
		// Once a copy hangs at the weapon pivot (0.3, -0.3, 0.2) under the camera at height 1.5,
		// this barrel end lands at (0.3, 1.2, 0.8).
		weapon.endOfBarrel = Make("Barrel", weapon.transform, new Vector3(0f, 0f, 0.6f)).transform;
		weapon.hitKnockbackAmount = 2f;
		weapon.rayFX = weapon.meleeFX = fx;
		weapon.meleeSize = new Vector3(1f, 1f, 4f);
		return weapon;
	}

	public Example()
	{
		GameObject game = Make("Game", null, Vector3.zero);
		game.AddComponent<GameManager>();
		game.AddComponent<SoundSystem>().clips = new[]
		{
			new AudioClip { name = "shotgunShot", length = 0.3f },
			new AudioClip { name = "shotgunReload", length = 0.8f }
		};

		GameObject body = Make("Player", null, Vector3.zero);
		player = body.AddComponent<PlayerController>();
		body.AddComponent<KnockbackReceiver>();
		player.playerCamera = Make("Camera", body.transform, new Vector3(0f, 1.5f, 0f)).AddComponent<Camera>();
		firer = body.AddComponent<WeaponFirer>();
		firer.isPlayer = true;
		firer.targetLayer = 1 << TargetLayer;
		firer.groundLayer = 1 << GroundLayer;
		Projectile bullet = firer.defaultProjectile = Make("Projectile", null, Vector3.zero, true).AddComponent<Projectile>();
		bullet.gameObject.AddComponent<Shot>();
		bullet.sprite = Make("Sprite", bullet.transform, Vector3.zero).AddComponent<SpriteRenderer>();

		manager = body.AddComponent<WeaponManager>();
		manager.weaponCamera = player.playerCamera;
		manager.weaponFirer = firer;
		manager.weaponRecoilPivot = Make("RecoilPivot", player.playerCamera.transform, Vector3.zero).transform;
		manager.weaponPivot = Make("WeaponPivot", manager.weaponRecoilPivot, new Vector3(0.3f, -0.3f, 0.2f)).transform;
		manager.muzzleFlash = Make("MuzzleFlash", manager.weaponPivot, Vector3.zero, true);
		manager.muzzleFlash.AddComponent<MeshRenderer>();
		manager.defaultMuzzleFlash = new Texture();
		manager.recoilLerpCurve = new AnimationCurve(new Keyframe(0f, 1f), new Keyframe(1f, 4f));
		GameObject fx = Make("FX", null, Vector3.zero, true);
		fx.AddComponent<Shot>();
		// Melee is the weapon held at the start.
		manager.currentWeapon = melee = Weapon(FireMethod.MELEE, fx);
		raycast = Weapon(FireMethod.RAYCAST, fx);
		projectile = Weapon(FireMethod.PROJECTILE, fx);

		// The target's default collider radius of 0.5 puts its front face at z 3.5.
		body = Make("Target", null, new Vector3(0f, 1.5f, 4f));
		body.layer = TargetLayer;
		body.AddComponent<Collider>();
		body.AddComponent<KnockbackReceiver>();
		target = body.AddComponent<Health>();
		// A sphere of radius 1000 centred 1000 below the origin has its top at y 0, so it acts as
		// a floor.
		GameObject ground = Make("Ground", null, new Vector3(0f, -1000f, 0f));
		ground.layer = GroundLayer;
		ground.AddComponent<Collider>().radius = 1000f;
	}

	public static void Run(float seconds)
	{
		// Fixed 0.02 s frames, so one second is about 50 of them.
		for (float t = 0f; t < seconds; t += 0.02f)
		{
			Object.Step(0.02f);
		}
	}

	public static void Main()
	{
		Example scene = new Example();
		// Objects added since the last frame wake only inside a Step, so this frame runs Awake and
		// Start before the button is held.
		Object.Step(0.02f);
		Input.held.Add("Fire1");
		foreach (WeaponType weapon in new[] { scene.melee, scene.raycast, scene.projectile })
		{
			scene.manager.SetWeapon(weapon);
			int shots = Shot.count;
			Run(1f);
			System.Console.WriteLine($"{weapon.fireMethod}: {Shot.count - shots} shots, target health " +
				$"{scene.target.health}, target at {scene.target.transform.position}");
		}
		// !Shot.last is true once the newest projectile or effect has been destroyed.
		System.Console.WriteLine($"last projectile ended at {Shot.last.position}, gone: {!Shot.last}");
	}
}
