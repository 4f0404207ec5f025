using UnityEngine;

public class CustomiseFTUE : MonoBehaviour
{
    [SerializeField]
    public Transform m_buttonHolder;
    [SerializeField]
    public Transform m_hand;

    /// <summary>
    /// Both objects must already be laid out, since the copy and the hand take the original's
    /// current position and size.
    /// </summary>
    public void Init(GameObject buttonObject, GameObject ftueObject)
    {
        RectTransform rootButtonTransform = buttonObject.GetComponent<RectTransform>();

        // Copies the button under the tutorial holder without keeping its world position; the next
        // steps place it over the original.
        GameObject ftueButton = GameObject.Instantiate(buttonObject, m_buttonHolder.transform, false);
        RectTransform destinationButtonTransform = ftueButton.GetComponent<RectTransform>();

        // set location to match root button
        destinationButtonTransform.position = rootButtonTransform.position;

        // set button size to match
        destinationButtonTransform.sizeDelta = rootButtonTransform.rect.size;

        // remove onclick and set up
        CustomiseButton customiseButton = ftueButton.GetComponent<CustomiseButton>();
        // The copy is given the tutorial object to drive; the original button stays as it was.
        customiseButton.SetFTUEObject(ftueObject);

        // move hand to match
        m_hand.position = rootButtonTransform.position;
    }
}
