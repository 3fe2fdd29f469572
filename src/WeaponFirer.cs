/*
 * Carries out shots for a shooter. FireWeapon first applies the user's knockback, then sets the
 * cooldown or reload timer and plays the shot sound. It then hits by ray or sphere cast, by an
 * overlap box, or by spawning a projectile, depending on the weapon's fire method. Update counts
 * the cooldown and an optional telegraph delay down each frame, and CanFireWeapon reports ready
 * only when both are over. With telegraphShots set, the first FireWeapon call only starts the
 * delay; a later call made while the delay is running is the one that fires. UpdateWeapon resets
 * the counters when a weapon is swapped in.
 */
using UnityEngine;
using UnityEngine.Events;

public class WeaponFirer : MonoBehaviour
{
    /// <summary>
    /// Seconds between the warning of a telegraphed shot and its callback; Update counts
    /// telegraphCounter down from this value.
    /// </summary>
    [Corruptable(-0.2f, 0f, 0.1f, 3f)]
	public float telegraphLength = 1.5f;
	public string telegraphSound = "";
	public LayerMask groundLayer;
	public LayerMask targetLayer;
	public Projectile defaultProjectile;

	/// <summary>
	/// Switches player behaviour: sounds get no transform, enemy shots play at 0.9 volume and give
	/// half knockback on cast hits, only the player queues a reload sound after a full clip, and
	/// projectiles fired by the player cannot hit the player.
	/// </summary>
	public bool isPlayer;

	/// <summary>
	/// Distance the ray effect is pulled back behind its visual origin; the same amount is added to
	/// its length so the far end still lands on the hit point.
	/// </summary>
	public float rayFXOffset;

	/// <summary>
	/// Upper bound of a random extra fraction added to each cooldown; 0 turns it off.
	/// </summary>
	public float cooldownRandomness;

	public bool telegraphShots;

	private bool isTelegraphingShot;
	private float telegraphCounter;

	/// <summary>
	/// Update runs this once when the telegraph timer reaches zero; each telegraphed shot adds a
	/// handler that empties the delegate before running its callback.
	/// </summary>
	private System.Action onFinishedTelegraphing;

	public UnityEvent onStartTelegraph;

	private void Update()
	{
		// The reload sound waits until the cooldown has fully run out, so it plays at the end of
		// the reload, not at its start, and before a held button fires again.
		if (cooldownCounter > 0f)
		{
			cooldownCounter -= Time.deltaTime;
		}
		if (cooldownCounter <= 0f && playReloadSoundFlag)
		{
			playReloadSoundFlag = false;
			if (!string.IsNullOrEmpty(cachedWeaponType.reloadSound))
			{
				SoundSystem.PlaySoundStatic(cachedWeaponType.reloadSound, isPlayer ? null : transform,
					false, cachedWeaponType.pitchMult, cachedWeaponType.volumeMult);
			}
		}

		// Requiring telegraphCounter above zero makes the callback run only on the frame it
		// crosses zero; isTelegraphingShot stays true after that until FireWeapon is called again.
		if (isTelegraphingShot && telegraphCounter > 0)
		{
			telegraphCounter -= Time.deltaTime;
			if (telegraphCounter <= 0)
			{
				onFinishedTelegraphing?.Invoke();
			}
		}
	}

	private float cooldownCounter;
	private int shotsFired;

	private bool playReloadSoundFlag;



	/// <summary>
	/// The weapon argument is not read; readiness depends only on this firer's telegraph flag and
	/// cooldown.
	/// </summary>
	public bool CanFireWeapon(WeaponType weapon)
	{
		return !isTelegraphingShot && cooldownCounter <= 0;
	}
	/// <summary>
	/// Zeroing the cooldown and shot count lets a newly equipped weapon fire at once with a fresh
	/// clip; the flag makes Update play the new weapon's reload sound on its next frame.
	/// </summary>
	public void UpdateWeapon(WeaponType weapon)
	{
		cooldownCounter = 0f;
		shotsFired = 0;
		playReloadSoundFlag = true;
		cachedWeaponType = weapon;
	}

	private WeaponType cachedWeaponType;
	public void FireWeapon(WeaponType weapon, Transform origin, Vector3 direction,
		Transform visualOrigin = null, System.Action telegraphCallback = null)
	{
		cachedWeaponType = weapon;

		if (telegraphShots && !isTelegraphingShot)
		{
			// telegraph this shot, wait a bit before firing, we'll recall firing weapon at the end
			// of this countdown
			isTelegraphingShot = true;
			telegraphCounter = telegraphLength;
            GameObject soundObj = SoundSystem.PlaySoundStatic(telegraphSound, transform);
            onFinishedTelegraphing += () =>
			{
                // Removing the delegate from itself leaves it null, so handlers from earlier
                // telegraphs cannot run again.
                onFinishedTelegraphing -= onFinishedTelegraphing;
                if (soundObj != null)
                {
                    Destroy(soundObj);
                }
                telegraphCallback?.Invoke();
            };

			// call effect on start
			onStartTelegraph?.Invoke();
			return;
		}
		else
		{
			// A call arriving while a telegraph is running is the follow-up shot, so it clears the
			// flag and fires; the next call after that telegraphs again.
			isTelegraphingShot = false;
		}
		// Pushes the shooter away from the shot direction.
		GetComponent<KnockbackReceiver>()?.AddKnockback(-direction.normalized, weapon.userKnockbackAmount, origin.position);

		if (weapon.needsToReload)
		{
			shotsFired++;
			// With shotsPerReload 3, the first two shots set the short cooldown, and the third
			// resets the count and sets reloadTime instead.
			if (shotsFired >= weapon.shotsPerReload)
			{
				// we've fired too many shots; reload.
				shotsFired = 0;
				if (isPlayer)
				{
					playReloadSoundFlag = true;
				}
				cooldownCounter = weapon.reloadTime;
			}
			else
			{
				cooldownCounter = weapon.individualShotCooldown;
			}
		}
		else
		{
			cooldownCounter = weapon.individualShotCooldown;
		}
		if (cooldownRandomness > 0f)
		{
			// Example: with cooldownRandomness 0.5, an individualShotCooldown of 0.2 becomes
			// anything from 0.2 to 0.3.
			cooldownCounter *= 1f + Random.Range(0f, cooldownRandomness);
		}

		// play shoot sound
		SoundSystem.PlaySoundStatic(weapon.shootSound, isPlayer ? null : transform,
			false, weapon.pitchMult, weapon.volumeMult * (isPlayer ? 1f : 0.9f));

		// do weapon logic
		switch (weapon.fireMethod)
		{
			case FireMethod.RAYCAST:

				Ray ray = new Ray(origin.position, direction);
				RaycastHit hitInfo;
				Vector3 fxEndPos = origin.position + (direction.normalized * weapon.distance);
				Health hitHealth = null;
				// When useRadius is set the sphere cast runs first; a miss, or a hit on something
				// without Health, falls through to the plain raycast below, which overwrites
				// fxEndPos if it hits.
				if (weapon.useRadius)
				{
					// spherecast
					if (Physics.SphereCast(origin.position, weapon.radius, direction, out hitInfo,
						weapon.distance, groundLayer | targetLayer))
					{
						// hit something
						fxEndPos = hitInfo.point;
						hitHealth = hitInfo.collider.gameObject.GetComponent<Health>();
						// Health is looked up on the hit collider and then only on its direct
						// parent.
						if (hitHealth == null && hitInfo.collider.transform.parent != null)
						{
							hitHealth = hitInfo.collider.transform.parent.GetComponent<Health>();
						}

						if (hitHealth)
						{
							// damage!
							hitHealth.DealDamage(weapon.damage);
							// Enemy hits give half knockback, so a hitKnockbackAmount of 10
							// becomes 5.
							float thisKnock = isPlayer ? weapon.hitKnockbackAmount : weapon.hitKnockbackAmount * 0.5f;
                            hitHealth.GetComponent<KnockbackReceiver>()?.AddKnockback(direction.normalized, thisKnock, hitInfo.point);
                        }
						else
						{
                            hitInfo.collider.GetComponent<KnockbackReceiver>()?.AddKnockback(direction.normalized,
                                weapon.hitKnockbackAmount, hitInfo.point);
                        }
					}
				}
				if (hitHealth == null)
				{
					// raycast instead
					if (Physics.Raycast(ray, out hitInfo, weapon.distance, groundLayer | targetLayer))
					{
						// hit something
						fxEndPos = hitInfo.point;
						hitHealth = hitInfo.collider.gameObject.GetComponent<Health>();
						if (hitHealth == null && hitInfo.collider.transform.parent != null)
						{
							hitHealth = hitInfo.collider.transform.parent.GetComponent<Health>();
						}

						if (hitHealth)
						{
							// damage!
							hitHealth.DealDamage(weapon.damage);
							float thisKnock = isPlayer ? weapon.hitKnockbackAmount : weapon.hitKnockbackAmount * 0.5f;
                            hitHealth.GetComponent<KnockbackReceiver>()?.AddKnockback(direction.normalized, thisKnock, hitInfo.point);
                        }
						else
						{
                            hitInfo.collider.GetComponent<KnockbackReceiver>()?.AddKnockback(direction.normalized,
                                weapon.hitKnockbackAmount, hitInfo.point);
                        }
                    }
				}

				// play ray FX
				if (weapon.rayFX != null)
				{
					// The beam runs from the barrel, or from origin without one, to the hit point.
					visualOrigin ??= origin;
					Vector3 rayDist = fxEndPos - visualOrigin.position;
					// Example: a hit 8 units away with rayFXOffset 0.5 spawns the effect 0.5
					// behind the origin, turns it to face along the beam and sets its z scale to
					// 8.5.
					Vector3 fxSpawnPosition = visualOrigin.position - (rayDist.normalized * rayFXOffset);
					GameObject rayObj = Instantiate(weapon.rayFX, fxSpawnPosition, visualOrigin.rotation);
					rayObj.transform.LookAt(visualOrigin.position + rayDist.normalized);
					Vector3 rayScale = rayObj.transform.localScale;
					rayScale.z = rayDist.magnitude + rayFXOffset;
					rayObj.transform.localScale = rayScale;
				}
				break;

			case FireMethod.MELEE:
				if (weapon.meleeFX != null)
				{
					Instantiate(weapon.meleeFX, origin.position, origin.rotation, origin);
				}
				// For a unit direction the box centre sits half its depth ahead of origin, so the
				// box reaches meleeSize.z forward from there; the second argument is the half
				// extents.
				Collider[] cols = Physics.OverlapBox(origin.position + (direction * weapon.meleeSize.z * 0.5f),
					weapon.meleeSize * 0.5f, origin.rotation, groundLayer | targetLayer);
				// Melee only deals damage; unlike the cast hits it applies no hit knockback.
				foreach (Collider col in cols)
				{
					Health hp = col.gameObject.GetComponent<Health>();
					if (hp == null && col.transform.parent != null)
					{
						hp = col.transform.parent.GetComponent<Health>();
					}

					if (hp)
					{
						// damage!
						hp.DealDamage(weapon.damage);
					}
				}
				break;

			case FireMethod.PROJECTILE:
				Projectile proj = GameObject.Instantiate(weapon.projectilePrefabOverride != null ? weapon.projectilePrefabOverride : defaultProjectile,
					visualOrigin?.position ?? origin.position, Quaternion.identity);
				Vector3 projVisDir;
				// projDir holds a target point: where a ray from origin hits, or the point at full
				// distance when nothing is hit.
				Vector3 projDir = origin.position + (direction.normalized * weapon.distance);
				// With a separate visual origin the projectile leaves from the barrel but aims at
				// the point origin's ray reaches, so its path converges on where origin points.
				if (visualOrigin != null)
				{
					if (Physics.Raycast(new Ray(origin.position, direction), out hitInfo, weapon.distance, groundLayer | targetLayer))
					{
						projDir = hitInfo.point;
					}
					projVisDir = (projDir - visualOrigin.position).normalized;
					proj.transform.LookAt(visualOrigin.position + projVisDir);
				}
				else
				{
					proj.transform.LookAt(origin.position + direction);
				}

				proj.targetLayer = targetLayer;
				proj.groundLayer = groundLayer;
				proj.damage = weapon.damage;
				proj.knockback = weapon.hitKnockbackAmount;
				proj.distance = weapon.distance;
				proj.speed = weapon.projectileSpeed;
				if (weapon.projectileSpriteOverride != null)
				{
					proj.sprite.sprite = weapon.projectileSpriteOverride;
				}
				proj.sprite.color = weapon.colorOverride;
				// Projectiles fired by the player cannot hit the player; enemy projectiles can.
				proj.canHitPlayer = !isPlayer;
				proj.transform.localScale = Vector3.one * weapon.projectileScale;
				proj.spriteRotationSpeed = weapon.projectileSpinSpeed;
				break;
		}
	}
}
