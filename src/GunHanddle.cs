using UnityEngine;

/// <summary>
/// Holds the guns: switches between them, shoots along the main camera's view and zooms it. In the
/// shop (where GunSelection is) it shows the chosen gun's price and saves only an owned gun.
/// </summary>
public class GunHanddle : MonoBehaviour {

	public Gun[] Guns;
	public int GunIndex;
	public Gun CurrentGun;
	public float normalFieldOfView = 60;

	void Start()
	{
		SwitchGun(PlayerPrefs.GetInt("gunIndex"));
	}

	void Update()
	{
		// Saving only an owned gun, a just bought one included, keeps levels from starting with
		// a gun that was not bought.
		if (GunSelection.instance && IsOwned(GunIndex))
			PlayerPrefs.SetInt("gunIndex", GunIndex);

		if (CurrentGun.Zooming)
			Camera.main.fieldOfView = CurrentGun.ZoomFOVLists[CurrentGun.IndexZoom];
	}

	bool IsOwned(int index)
	{
		return GunSelection.instance.gunPrices[index] == 0 || PlayerPrefs.GetInt("locklevelgun" + index) == 1;
	}

	/// <summary>
	/// An index past either end wraps around the list.
	/// </summary>
	public void SwitchGun(int index)
	{
		GunIndex = (index % Guns.Length + Guns.Length) % Guns.Length;
		for (int i = 0; i < Guns.Length; i++)
			Guns[i].gameObject.SetActive(i == GunIndex);
		CurrentGun = Guns[GunIndex];

		if (GunSelection.instance)
		{
			GuiManager.instance.gunPriceOnSelection.text = "" + GunSelection.instance.gunPrices[GunIndex];
			GuiManager.instance.buyButton.gameObject.SetActive(!IsOwned(GunIndex));
		}
	}

	public void Shoot()
	{
		if (CurrentGun.Clip < 1)
			return;
		// A clip size of 100 or more is unlimited.
		if (CurrentGun.ClipSize < 100)
			CurrentGun.Clip--;
		GuiManager.instance.isFireSound = true;

		Transform cam = Camera.main.transform;
		RaycastHit hit;
		if (Physics.Raycast(new Ray(cam.position, cam.forward), out hit, 2000))
		{
			// The head is a child collider of the deer, tagged "Head".
			DeerAnimator deer = hit.collider.GetComponentInParent<DeerAnimator>();
			if (deer && !deer.isDead)
			{
				if (hit.collider.tag == "Head")
				{
					LevelManager.instance.headShots++;
					GuiManager.instance.ShowHeadShot();
				}
				else
				{
					LevelManager.instance.bodyShots++;
					GuiManager.instance.ShowScarOnHit();
				}
				GuiManager.instance.monstersKilled++;
				deer.Death();
			}
		}
	}

	public void Zoom()
	{
		CurrentGun.Zooming = !CurrentGun.Zooming;
		if (!CurrentGun.Zooming)
			Camera.main.fieldOfView = normalFieldOfView;
	}

	public void ZoomAdjust(int value)
	{
		CurrentGun.IndexZoom = System.Math.Clamp(CurrentGun.IndexZoom + value, 0, CurrentGun.ZoomFOVLists.Length - 1);
	}
}
