using UnityEngine;

/// <summary>
/// One gun's clip and zoom steps; ZoomFOVLists holds a field of view for each step.
/// </summary>
public class Gun : MonoBehaviour {

	public float[] ZoomFOVLists;
	public int IndexZoom;
	public int Clip;
	public int ClipSize;
	public bool Zooming;
}
