using UnityEngine;

/// <summary>
/// What a weapon damages. At zero health or below the object is destroyed.
/// </summary>
public class Health : MonoBehaviour
{
	public float health = 100f;

	public void DealDamage(float amount)
	{
		health -= amount;
		if (health <= 0f)
		{
			Destroy(gameObject);
		}
	}
}
