/*
 * Drives what the player model wears. Hat, glasses and the two feet are four mesh filters, and
 * clothing is a texture on per-gender body materials, with one equipped item kept per outfit slot.
 * WearOutfitPart is the entry point. When a slot is already filled, it first runs RemoveOutfitPart
 * and ResetOutfitPart, which clear the old look. Both paths call UpdateGender to show the head or
 * body meshes of the item's gender and hide the other's. Slots are indexed by the item's outfit
 * type cast to int.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerOutfit
{
    #region Variables

    #region Private

    /// <summary>
    /// A collection of outfit objects.
    /// </summary>
    private MeshFilter[] outfitMeshFilters = new MeshFilter[4];

    /// <summary>
    /// Equipped item per slot, null when empty; Reset reads slot 0 as headgear and slot 3 as
    /// clothing.
    /// </summary>
    private Item[] outfitData = new Item[4];

    /// <summary>
    /// Holds only Male and Female, the female entry with a skirt object and the male one with null,
    /// so Neutral is mapped to the player's gender before indexing.
    /// </summary>
    private Dictionary<PlayerData.Genders, PlayerGenderData> genderData = new Dictionary<PlayerData.Genders, PlayerGenderData>();

    #endregion

    #endregion

    #region Initialize

    public PlayerOutfit(Transform cachedTransform, bool createObjects = false)
    {
        // Insert the object filters into the array
        outfitMeshFilters[0] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/HAT").GetComponent<MeshFilter>();
        outfitMeshFilters[1] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/GLASSES").GetComponent<MeshFilter>();
        outfitMeshFilters[2] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGLLegUpper/PlayerRIGLLegLower/LEFT_FOOT").GetComponent<MeshFilter>();
        outfitMeshFilters[3] = cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGRLegUpper/PlayerRIGRLegLower/RIGHT_FOOT").GetComponent<MeshFilter>();

        genderData.Add(PlayerData.Genders.Male,   new PlayerGenderData(PlayerData.Genders.Male,   cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/_HEAD_M").gameObject, cachedTransform.FindChild("_BODY_M").gameObject, null));
        genderData.Add(PlayerData.Genders.Female, new PlayerGenderData(PlayerData.Genders.Female, cachedTransform.FindChild("PlayerRIGPelvis/PlayerRIGSpine/PlayerRIGChest/PlayerRIGNeck/PlayerRIGHead/_HEAD_F").gameObject, cachedTransform.FindChild("_BODY_F").gameObject, cachedTransform.FindChild("_BODYSKIRT").gameObject));

        // Create Outfit Objects if Enabled
        if (createObjects)
        {
            // Please Everything with default gear
            genderData[PlayerData.Genders.Male].Set("CLOTHING_M_UNDERWEARHEARTS", "HAT_DEFAULT", "CLOTHING_M_CRUSOE");
            genderData[PlayerData.Genders.Female].Set("CLOTHING_F_UNDERWEARHEARTS", "HAT_PONYTAIL", "CLOTHING_F_CRUSOE");

            // Needs DataManager's PlayerData to exist already, and wears the current gender's
            // BaseClothing from the data just set.
            WearOutfitPart(genderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing);
        }
    }

    #endregion

    #region Properties

    public Item[] OutfitData
    {
        get
        {
            return this.outfitData;
        }
    }

    public Dictionary<PlayerData.Genders, PlayerGenderData> GenderData
    {
        get
        {
            return this.genderData;
        }
    }

    public Item BaseClothing
    {
        get
        {
            // Reads through DataManager's stored PlayerData.Outfit rather than this instance, so
            // on any other PlayerOutfit these three properties return the stored outfit's
            // defaults.
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].BaseClothing;
        }
    }

    public Item StarterHair
    {
        get
        {
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].StarterHair;
        }
    }

    public Item StarterClothing
    {
        get
        {
            return Manager<DataManager>.Instance.PlayerData.Outfit.GenderData[Manager<DataManager>.Instance.PlayerData.Gender].StarterClothing;
        }
    }

    #endregion

    public Item UpdateOutfit(Item item)
    {
        int index = (int)item.CurrentStage.OutfitData.OutfitType;
        // Captured before WearOutfitPart overwrites the slot. It is null for an empty slot;
        // otherwise RemoveOutfitPart has already marked it unequipped by the time it is returned.
        Item oldItem = this.outfitData[index];

        this.WearOutfitPart(item);

        return oldItem;
    }

    public void UpdateGender(int index, ItemOutfitData outfitPart)
    {
        // Gender-neutral parts (Neutral) and a null part fall back to the player's current gender.
        PlayerData.Genders gender = (outfitPart == null || outfitPart.Gender == PlayerData.Genders.Neutral) ? Manager<DataManager>.Instance.PlayerData.Gender : outfitPart.Gender;
        // Anything other than Male, including Neutral, maps its opposite to Male.
        PlayerData.Genders genderOpposite = (gender == PlayerData.Genders.Male) ? PlayerData.Genders.Female : PlayerData.Genders.Male;

        // Only Headgear and Clothing swap gender meshes; other types change nothing. Example: a
        // Female player putting on Male clothing gives gender Male, so the female clothing meshes
        // are hidden and the male ones shown.
        switch ((ItemOutfitData.OutfitTypes)index)
        {
            case ItemOutfitData.OutfitTypes.Headgear:
            {
                this.genderData[genderOpposite].UpdateHeadMesh(false);
                this.genderData[gender].UpdateHeadMesh(true);
                break;
            }
            case ItemOutfitData.OutfitTypes.Clothing:
            {
                this.genderData[genderOpposite].UpdateClothingMeshes(false);
                this.genderData[gender].UpdateClothingMeshes(true, (outfitPart != null && outfitPart.ClothingData.ClothingType == ItemClothingData.ClothingTypes.Dress));
                break;
            }
        }
    }

    public void WearOutfitPart(Item item, bool isPreview = false)
    {
        if (item == null) { return; }
        int index = (int)item.CurrentStage.OutfitData.OutfitType;

        // Check if there is already an outfit in the place of the new one
        if (this.outfitData[index] != null && !isPreview) { this.RemoveOutfitPart(this.outfitData[index], item); }
        else if (item != null) { this.UpdateGender(index, item.CurrentStage.OutfitData); }
        else { return; }

        // Create the outfit object
        item.CreateItemAppearence();

        switch (item.CurrentStage.OutfitData.OutfitType)
        {
            case ItemOutfitData.OutfitTypes.Headgear:
            case ItemOutfitData.OutfitTypes.Glasses: { item.UpdateMesh(this.outfitMeshFilters[index]); break; }
            // Shoes fill two adjacent filters, index and index + 1, the two feet in the
            // constructor's layout.
            case ItemOutfitData.OutfitTypes.Shoes:
            {
                item.UpdateMesh(this.outfitMeshFilters[index]);
                item.UpdateMesh(this.outfitMeshFilters[index + 1]);
                break;
            }
            case ItemOutfitData.OutfitTypes.Clothing:
            {
                // Get the gender
                PlayerData.Genders gender = (item.CurrentStage.OutfitData.Gender == PlayerData.Genders.Neutral) ? Manager<DataManager>.Instance.PlayerData.Gender : item.CurrentStage.OutfitData.Gender;

                // Uses the same Neutral-to-player mapping as UpdateGender, so the texture lands on
                // the body it just made visible.
                this.genderData[gender].UpdateClothingTexture(item);
                break;
            }
        }

        // Only a real wear stores the item, flags it equipped and disables the item object;
        // previews do none of these.
        if (!isPreview)
        {
            this.outfitData[index] = item;

            // Show the outfit part as equiped
            item.CurrentStage.OutfitData.Equiped = true;

            item.Disable();
        }
    }

    public void RemoveOutfitPart(Item oldItem, Item newItem = null)
    {
        int index = (int)oldItem.CurrentStage.OutfitData.OutfitType;

        // Reset the old outfit part back to the default
        this.ResetOutfitPart(index, (newItem == null ? null : newItem.CurrentStage.OutfitData));

        // Show the outfit part as unequiped
        oldItem.CurrentStage.OutfitData.Equiped = false;

        this.outfitData[index] = null;
    }

    public void ResetOutfitPart(int index, ItemOutfitData outfitData = null)
    {
        this.UpdateGender(index, outfitData);

        switch ((ItemOutfitData.OutfitTypes)index)
        {
            case ItemOutfitData.OutfitTypes.Headgear:   { this.outfitMeshFilters[index].sharedMesh = null; break; }
            case ItemOutfitData.OutfitTypes.Glasses:    { this.outfitMeshFilters[index].sharedMesh = null; break; }
            case ItemOutfitData.OutfitTypes.Shoes:
            {
                this.outfitMeshFilters[index].sharedMesh = null;
                this.outfitMeshFilters[index + 1].sharedMesh = null;
                break;
            }
            // Clears the materials of the player's current gender. The passed outfit data only
            // steers UpdateGender.
            case ItemOutfitData.OutfitTypes.Clothing:
            {
                if (this.genderData[Manager<DataManager>.Instance.PlayerData.Gender].DressMaterial != null)
                {
                    this.genderData[Manager<DataManager>.Instance.PlayerData.Gender].DressMaterial.mainTexture = null;
                }

                this.genderData[Manager<DataManager>.Instance.PlayerData.Gender].ClothingMaterial.mainTexture = null;
                break;
            }
        }
    }

    /// <summary>
    /// Re-wears the current headgear, or StarterHair if none. The clothing in slot 3 is kept only
    /// when it is Neutral or matches the player's gender; otherwise BaseClothing is worn.
    /// Re-wearing an item already in its slot removes and resets it, then applies it again.
    /// </summary>
    public void Reset()
    {
        this.WearOutfitPart((outfitData[0] == null ? this.StarterHair : outfitData[0]));

        if (outfitData[3] == null || (outfitData[3].CurrentStage.OutfitData.Gender != PlayerData.Genders.Neutral && outfitData[3].CurrentStage.OutfitData.Gender != Manager<DataManager>.Instance.PlayerData.Gender))
        {
            this.WearOutfitPart(this.BaseClothing);
        }
        else
        {
            this.WearOutfitPart((outfitData[3] == null ? this.BaseClothing : outfitData[3]));
        }
    }
}
