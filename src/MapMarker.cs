using UnityEngine;

/// <summary>
/// Marks a deer on the minimap while it is alive; the minimap that draws it is art.
/// </summary>
public class MapMarker : MonoBehaviour
{
	public bool isActive = true;
}
