/*
 * Drives the player's equipped weapon. It spawns the weapon prefab under a pivot and fires through
 * the WeaponFirer from the camera while the fire button is held and the firer is ready. FireWeapon
 * sets currentRecoil and shows a muzzle flash; LateUpdate times the flash out, decays the recoil
 * and eases the recoil pivot after it. SetWeapon replaces the spawned instance and resets the
 * firer and the recoil.
 */
using UnityEngine;

public class WeaponManager : MonoBehaviour
{
	public Camera weaponCamera;

	public Transform weaponPivot;
	public Transform weaponRecoilPivot;
	public GameObject muzzleFlash;
	public Texture defaultMuzzleFlash;

	public WeaponType currentWeapon;
	/// <summary>
	/// The spawned copy of currentWeapon; this copy, not the prefab, is what gets fired and later
	/// destroyed.
	/// </summary>
	public WeaponType currentWeaponInstance;
	public WeaponFirer weaponFirer;

	public AnimationCurve recoilLerpCurve;
	private float muzzleFlashDuration = 0.05f;
	private float muzzleFlashCounter;

	void Start()
	{
		SetWeapon(currentWeapon);
	}

	private float currentRecoil;
	void LateUpdate()
	{
		// While the game is paused nothing here advances, so the flash and recoil hold still.
		if (GameManager.instance.IsPaused())
		{
			return;
		}

		if (muzzleFlash.activeSelf)
		{
			muzzleFlashCounter -= Time.deltaTime;
			if (muzzleFlashCounter <= 0f)
			{
				muzzleFlash.SetActive(false);
			}
		}

		if (currentWeaponInstance == null)
		{
			return;
		}

		if (InputHandler.GetFireButtonHeld() && weaponFirer.CanFireWeapon(currentWeaponInstance))
		{
			FireWeapon();
		}

		if (!Mathf.Approximately(currentRecoil, 0f))
		{
			// Recoil shrinks toward zero at a rate read from the curve at its current size, and
			// snaps to zero within 0.02.
			currentRecoil -= Time.deltaTime * recoilLerpCurve.Evaluate(Mathf.Abs(currentRecoil)) * Mathf.Sign(currentRecoil);
			if (Mathf.Abs(currentRecoil) <= 0.02f)
			{
				currentRecoil = 0f;
			}
		}
		Vector3 pos = weaponRecoilPivot.localPosition;
		// Example: a recoil of 0.25 pulls the pivot toward z -0.25 and tilts it toward -2.25
		// degrees on x.
		pos.z = Mathf.Lerp(pos.z, -currentRecoil, 7f * Time.deltaTime);
		weaponRecoilPivot.localPosition = pos;

		Vector3 rot = weaponRecoilPivot.localEulerAngles;
		rot.x = Mathf.LerpAngle(rot.x, -currentRecoil * 9f, 6f * Time.deltaTime);
		weaponRecoilPivot.localEulerAngles = rot;
	}

	public void SetWeapon(WeaponType weapon)
	{
		if (currentWeaponInstance != null)
		{
			Destroy(currentWeaponInstance.gameObject);
		}

		currentWeapon = weapon;
		// Passing false keeps the prefab's own local placement under the pivot.
		currentWeaponInstance = Instantiate(weapon, weaponPivot, false);
		if (currentWeaponInstance.endOfBarrel != null)
		{
			muzzleFlash.transform.position = currentWeaponInstance.endOfBarrel.position;
		}
		if (currentWeaponInstance.muzzleFlashOverride != null)
		{
			muzzleFlash.GetComponent<MeshRenderer>().material.SetTexture("_MainTex",
				currentWeaponInstance.muzzleFlashOverride);
		}
		else
		{
			muzzleFlash.GetComponent<MeshRenderer>().material.SetTexture("_MainTex", defaultMuzzleFlash);
		}

		weaponFirer.UpdateWeapon(currentWeaponInstance);
		currentRecoil = 0;
	}

	public void FireWeapon()
	{
		if (currentWeaponInstance == null)
		{
			return;
		}

		// call firer which will do the rest
		weaponFirer.FireWeapon(currentWeaponInstance, weaponCamera.transform, weaponCamera.transform.forward, currentWeaponInstance.endOfBarrel, null);

		// screen shake
		if (currentWeaponInstance.screenShakeAmount > 0.001f)
		{
			PlayerController.instance.ShakeCamera(currentWeaponInstance.screenShakeAmount);
		}

		// lets move the weapon back
		currentRecoil = currentWeaponInstance.recoilAmount;

		// Melee weapons show no muzzle flash.
		if (currentWeaponInstance.fireMethod != FireMethod.MELEE)
		{
			// play muzzle flash
			Vector3 muzRot = muzzleFlash.transform.localEulerAngles;
			// A random roll on each shot keeps repeated flashes from looking identical.
			muzRot.z = Random.Range(0, 360);
			muzzleFlash.transform.localEulerAngles = muzRot;
			muzzleFlash.SetActive(true);
			muzzleFlashCounter = muzzleFlashDuration;
		}
	}
}
