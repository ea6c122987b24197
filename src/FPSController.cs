using UnityEngine;

/// <summary>
/// Moves the player along where it faces: one step per Move, and forward every frame while
/// GuiManager's run flag is set, at the boosted speed.
/// </summary>
public class FPSController : MonoBehaviour {

	public float speed = 5;
	private float boost = 1;

	void Update()
	{
		if (GuiManager.instance.runFlag)
			Step(new Vector3(0, 0, GuiManager.instance.moveForward), boost);
	}

	public void Move(Vector3 direction)
	{
		Step(direction, 1);
	}

	public void Boost(float value)
	{
		boost = value;
	}

	void Step(Vector3 direction, float multiplier)
	{
		transform.position = transform.position + transform.rotation * direction * (speed * multiplier * Time.deltaTime);
	}
}
