using UnityEngine;

/// <summary>
/// A shot that flies along its forward. It damages and pushes the first Health it meets, and is
/// gone on a hit, on the ground, or past its distance.
/// </summary>
public class Projectile : MonoBehaviour
{
	public LayerMask targetLayer;
	public LayerMask groundLayer;
	public float damage;
	public float knockback;
	public float distance;
	public float speed;
	public SpriteRenderer sprite;
	public bool canHitPlayer;
	public float spriteRotationSpeed;
	private float travelled;

	void Update()
	{
		Vector3 spin = sprite.transform.localEulerAngles;
		spin.z += spriteRotationSpeed * Time.deltaTime;
		sprite.transform.localEulerAngles = spin;

		float step = speed * Time.deltaTime;
		RaycastHit hitInfo;
		if (Physics.Raycast(new Ray(transform.position, transform.forward), out hitInfo, step, groundLayer | targetLayer))
		{
			Health hitHealth = hitInfo.collider.GetComponent<Health>();
			if (hitHealth == null && hitInfo.collider.transform.parent != null)
			{
				hitHealth = hitInfo.collider.transform.parent.GetComponent<Health>();
			}

			// The player's own shots pass through the player.
			if (canHitPlayer || hitHealth == null || hitHealth.GetComponent<PlayerController>() == null)
			{
				if (hitHealth)
				{
					hitHealth.DealDamage(damage);
					hitHealth.GetComponent<KnockbackReceiver>()?.AddKnockback(transform.forward, knockback, hitInfo.point);
				}
				Destroy(gameObject);
				return;
			}
		}

		transform.position += transform.forward * step;
		travelled += step;
		if (travelled >= distance)
		{
			Destroy(gameObject);
		}
	}
}
