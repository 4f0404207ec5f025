using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A button of the customise menu. The copy CustomiseFTUE lays over it keeps the button's own
/// action and also ends the tutorial when pressed.
/// </summary>
public class CustomiseButton : MonoBehaviour
{
	public void SetFTUEObject(GameObject ftueObject)
	{
		GetComponent<Button>().onClick.AddListener(() => Destroy(ftueObject));
	}
}
