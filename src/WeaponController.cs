using UnityEngine;

/// <summary>
/// Marks a weapon (layer 17) with its type, which picks the sound the fool makes when it is hit.
/// </summary>
public class WeaponController : MonoBehaviour {
	public enum WeaponTypes { Blade, HandAxe, Sword, Mace, Fist }

	public WeaponTypes weaponType;
}
