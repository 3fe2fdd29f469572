using UnityEngine;

/// <summary>
/// The player. Shakes its camera on request and lets the shake settle.
/// </summary>
public class PlayerController : MonoBehaviour
{
	public static PlayerController instance;

	public Camera playerCamera;
	/// <summary>
	/// Shake lost each second.
	/// </summary>
	public float shakeSettleSpeed = 5f;
	private float shake;
	private Vector3 cameraRest;

	void Awake()
	{
		instance = this;
		cameraRest = playerCamera.transform.localPosition;
	}

	public void ShakeCamera(float amount)
	{
		shake = Mathf.Max(shake, amount);
	}

	void Update()
	{
		shake = Mathf.Max(0f, shake - shakeSettleSpeed * Time.deltaTime);
		Vector3 offset = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0f);
		// Each unit of shake moves the camera up to 0.1 units.
		playerCamera.transform.localPosition = cameraRest + offset * shake * 0.1f;
	}
}
