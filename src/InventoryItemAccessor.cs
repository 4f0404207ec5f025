/*
 * A ScriptableObject asset holding an inventory item's identifiers, localisation keys,
 * description, image and default flag.
 */
using UnityEngine;

public abstract class InventoryItemAccessor : ScriptableObject
{
    public string clientID;
    public string category;
    public string localisationKey;
    public string categoryLocalisationKey;
    public string description;
    public Sprite displayImage;
    public bool isDefault;
}
