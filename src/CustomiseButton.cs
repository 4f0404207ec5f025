using UnityEngine;

/// <summary>
/// A button of the customise menu; during the FTUE it holds the object that points at it.
/// </summary>
public class CustomiseButton : MonoBehaviour
{
	public void SetFTUEObject(GameObject ftueObject)
	{
	}
}
