using UnityEngine;

/// <summary>
/// Lets hits push an object. A push moves it at once and dies away over the following frames.
/// </summary>
public class KnockbackReceiver : MonoBehaviour
{
	/// <summary>
	/// Share of the push lost each second.
	/// </summary>
	public float damping = 8f;
	private Vector3 velocity;

	public void AddKnockback(Vector3 direction, float amount, Vector3 point)
	{
		velocity += direction.normalized * amount;
	}

	void Update()
	{
		transform.position += velocity * Time.deltaTime;
		velocity *= 1f - Mathf.Clamp01(damping * Time.deltaTime);
	}
}
