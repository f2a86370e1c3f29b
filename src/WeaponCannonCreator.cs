/*
 * Only on the server, this polls each frame until every spawn condition holds: the power console
 * rigger has an instantiated object, a submarine exists, and at least one exterior weapon point
 * exists. It then builds one cannon set from WeaponsFactory. It moves each interior piece onto its
 * matching rigger, moves the exterior onto the chosen weapon point, and spawns everything linked
 * to the power console.
 */
using UnityEngine;

public class WeaponCannonCreator : MonoBehaviour 
{
	public SubInteriorRigger tube1;
	public SubInteriorRigger tube2;
	public SubInteriorRigger tube3;
	public SubInteriorRigger dispenser;
	public SubInteriorRigger controller;
	public SubInteriorRigger powerConsole;
	public SubInteriorRigger weaponsConsole;

	private bool spawnedCannon = false;
	public int indexOfWeaponPoint;

	private void Start()
	{
		SpriteRenderer sr = GetComponent<SpriteRenderer>();
		if(sr != null)
		{
			Destroy(sr);
		}
	}

	private void Update()
	{
		if(NetworkManagerBehavior.myPlayerNetworking != null && NetworkManagerBehavior.myPlayerNetworking.isServer && !spawnedCannon && powerConsole != null && powerConsole.myInstantiatedObject != null && GameControllerBehavior.submarine != null && GameControllerBehavior.ExteriorWeaponPoints != null && GameControllerBehavior.ExteriorWeaponPoints.Count > 0)
		{
			// Set before building, so later frames never spawn a second cannon from this creator.
			spawnedCannon = true;
			WeaponsFactory.WeaponData wp = WeaponsFactory.GetWeapon(WeaponsFactory.WEAPON_TYPE.CANNON);
			wp.console.transform.position = weaponsConsole.transform.position;
			wp.controller.transform.position = controller.transform.position;
			wp.dispenser.transform.position = dispenser.transform.position;
			wp.extras[0].transform.position = tube1.transform.position;
			wp.extras[1].transform.position = tube2.transform.position;
			wp.extras[2].transform.position = tube3.transform.position;

			// indexOfWeaponPoint must be below ExteriorWeaponPoints.Count, because the guard above
			// only checks that the list is non-empty.
			GameObject wepPoint = (GameObject)GameControllerBehavior.ExteriorWeaponPoints[indexOfWeaponPoint];
			wp.exterior.transform.position = wepPoint.transform.position;
			wp.exterior.GetComponent<CannonBehaviour>().NetworkindexOfWeaponPoint = indexOfWeaponPoint;
			wp.SpawnOverNetwork(powerConsole.myInstantiatedObject);
		}
	}
}
