/*
 * Holds the settings of one weapon as a component on its prefab. WeaponFirer reads the firing,
 * damage, cooldown and per-method fields, and WeaponManager reads the barrel, muzzle flash, screen
 * shake and recoil fields. Only the fields for the chosen fireMethod are used when firing; for
 * example, meleeSize is read only for MELEE.
 */
using UnityEngine;

public class WeaponType : MonoBehaviour
{
	public FireMethod fireMethod;
	public string weaponName = "Untitled Weapon";

	public Transform endOfBarrel;
	public Texture muzzleFlashOverride;

	public string shootSound = "shotgunShot";
    public string reloadSound = "shotgunReload";

	[Corruptable(-0.2f, 0.3f, 0.6f, 3f)]
	public float pitchMult = 1f;
	[Corruptable(-0.1f, 0.1f, 0.2f, 2f)]
	public float volumeMult = 1f;
	[Corruptable(-0.1f, 0.1f, 1f, 30f)]
	public float damage = 4f;
	[Corruptable(0.1f, 0.8f, 1f, 30f)]
	public float screenShakeAmount = 1.25f;
	[Corruptable(-0.4f, 0.4f, -10f, 10f)]
	public float recoilAmount = 0.25f;

	[Corruptable(-1f, 1f, -20f, 20f, 0.3f, 0f)]
	public float hitKnockbackAmount;
	[Corruptable(-1.5f, 0.8f, -14f, 14f, 0.2f, 0f)]
	public float userKnockbackAmount;

	[Header("Cooldown and Ammo Settings")]
	[Corruptable(-0.025f, 0f, 0.05f, 2f)]
	public float individualShotCooldown = 0.2f;
	public float reloadTime = 2f;
	public int shotsPerReload = 3;
	/// <summary>
	/// When false, every shot uses individualShotCooldown, and shotsPerReload and reloadTime are
	/// ignored.
	/// </summary>
	public bool needsToReload = true;

	[Header("Raycast Settings")]
	public float distance = 50f;
	/// <summary>
	/// Casts a sphere of this radius first and falls back to a thin ray if it finds no Health.
	/// </summary>
	public bool useRadius = true;
	[Corruptable(0.1f, 0.2f, 0.1f, 2f)]
	public float radius = 0.1f;
	public GameObject rayFX;
	
	[Header("Melee Settings")]
	public Vector3 meleeSize;
	public GameObject meleeFX;
	public float meleeDuration = 0.3f;
	
	[Header("Projectile Settings")]
	public Sprite projectileSpriteOverride;
	public Projectile projectilePrefabOverride;

	[Corruptable(-0.7f, 1.2f, 2f, 80f)]
	public float projectileSpeed = 14f;
	public Color colorOverride = Color.white;
	public float projectileSpinSpeed;
	[Corruptable(-0.2f, 0.2f, 0.2f, 4f)]
	public float projectileScale = 0.6f;

	public void HideForEnemy()
	{
		gameObject.SetActive(false);
	}
}
