/*
 * Holds one gender's head, body and optional dress meshes, their clothing materials and the IDs of
 * its starter items, and turns those meshes on or off. The constructor reads the materials and
 * turns the meshes on only if this gender matches the player's current gender. Set stores the item
 * IDs. Initialize then finds the starter items by those IDs, and BaseClothing creates its item on
 * first access, so Set has to come before both.
 */
using UnityEngine;

public class PlayerGenderData {
    PlayerData.Genders gender;

    GameObject head,
            body,
            dress;

    Material clothingMaterial,
            dressMaterial;

    Item baseClothing,
        starterHair,
        starterClothing;

    string baseClothingID = string.Empty,
            starterHairID = string.Empty,
            starterClothingID = string.Empty;

    public PlayerGenderData(PlayerData.Genders _gender, GameObject _head, GameObject _body, GameObject _dress = null) {
        gender = _gender;
        head = _head;
        body = _body;
        dress = _dress;
        // Renderer.material returns this renderer's own material instance, so textures applied
        // through it affect only this body or dress.
        clothingMaterial = body.GetComponent<SkinnedMeshRenderer>().material;
        if (dress != null)
            dressMaterial = dress.GetComponent<SkinnedMeshRenderer>().material;
        // Reads DataManager's PlayerData, so that object must exist before this constructor runs.
        Update(Manager<DataManager>.Instance.PlayerData.Gender == gender);
    }

    public GameObject Head {
        get { return head; }
    }

    public GameObject Body {
        get { return body; }
    }

    public GameObject Dress {
        get { return dress; }
    }

    public Material ClothingMaterial {
        get { return clothingMaterial; }
    }

    public Material DressMaterial {
        get { return dressMaterial; }
    }

    public Item BaseClothing {
        get {
            // Created on first access from baseClothingID and cached after that, so later changes
            // through Set do not replace it.
            if (baseClothing == null)
                baseClothing = Manager<GameManager>.Instance.ItemSystem.CreateObject(baseClothingID, false, false);

            return baseClothing;
        }
    }

    public Item StarterHair {
        get { return starterHair; }
    }

    public Item StarterClothing {
        get { return starterClothing; }
    }

    public void Initialize() {
        starterHair = Manager<GameManager>.Instance.ItemSystem.FindStoredItem(starterHairID, true);
        starterClothing = Manager<GameManager>.Instance.ItemSystem.FindStoredItem(starterClothingID, true);
    }

    public void Set(string _baseClothingID, string _starterHairID, string _starterClothingID) {
        baseClothingID = _baseClothingID;
        starterHairID = _starterHairID;
        starterClothingID = _starterClothingID;
    }

    public void Update(bool enabled) {
        UpdateHeadMesh(enabled);
        UpdateClothingMeshes(enabled, false);
        // Uses the field rather than the property, so base clothing that has never been accessed
        // is not created here.
        if (baseClothing != null) {
            if (enabled)
                baseClothing.Enable();
            else
                baseClothing.Disable();
        }
    }

    public void UpdateHeadMesh(bool enabled) {
        head.SetActive(enabled);
    }

    public void UpdateClothingMeshes(bool enabled, bool isDress = false) {
        // The body shows unless a dress is asked for and a dress mesh exists. With isDress true
        // and no dress mesh, the body still shows. With isDress true and a dress mesh, only the
        // dress shows.
        body.SetActive(enabled && (!isDress || dress == null));
        if (dress != null)
            dress.SetActive(enabled && isDress);
    }

    public void UpdateClothingTexture(Item item) {
        // Dress items are textured on the dress material only when one exists. Every other case
        // uses the body's clothing material.
        if (item.CurrentStage.OutfitData.ClothingData.ClothingType == ItemClothingData.ClothingTypes.Dress && dressMaterial != null)
            item.UpdateTexture(dressMaterial);
        else
            item.UpdateTexture(clothingMaterial);
    }
}
