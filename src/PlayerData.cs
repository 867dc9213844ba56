/*
 * Save record for the player. It stores gender and nests the currency and house lists, and it also
 * owns the outfit and the preview character. Initialize must run before NewGame, SetData, GetData
 * or the gender setter, because it creates the objects they use. Saving writes gender and both
 * lists into saveData. Loading passes gender through its setter and hands each list to its owner.
 */
using System;
using System.Collections;
using UnityEngine;

public class PlayerData : SavableHashtable {
    [Flags]
    public enum Genders {
        Neutral = 0,
        Male = 1,
        Female = 2
    }

    PlayerCurrency currency;

    PlayerHouse house;

    PlayerOutfit outfit;

    PlayerOutfitPreview playerPreview;

    PlayerData.Genders gender = PlayerData.Genders.Male;

    public PlayerCurrency Currency {
        get { return currency; }
    }

    public PlayerHouse House {
        get { return house; }
    }

    public PlayerOutfit Outfit {
        get { return outfit; }
    }

    public PlayerOutfitPreview PlayerPreview {
        get { return playerPreview; }
    }

    public Item GetEquipedOutfitByType(ItemOutfitData.OutfitTypes outfitType, bool isPreview = false) {
        // The outfit type's integer value indexes either the preview's outfit array or the live
        // outfit array.
        return isPreview ? playerPreview.PreviewOutfitData[(int)outfitType] : outfit.OutfitData[(int)outfitType];
    }

    public PlayerData.Genders Gender {
        get {
            return gender;
        }
        set {
            if (gender != value) {
                // Outside the tutorial, the old gender's meshes are turned off before the switch,
                // the new gender's meshes are turned on, and the outfit is reset. During the
                // tutorial only the stored value changes.
                if (!Manager<TutorialManager>.Instance.IsTutorialActive) {
                    outfit.GenderData[gender].Update(false);
                    gender = value;
                    outfit.GenderData[gender].Update(true);
                    outfit.Reset();
                }
                else
                    gender = value;
            }
        }
    }

    public void Initialize() {
        currency = new PlayerCurrency();
        house = new PlayerHouse();
        outfit = new PlayerOutfit(Manager<GameManager>.Instance.Player.CachedTransform, true);
        // The preview character is loaded from Resources and created once per Initialize call.
        playerPreview = ((GameObject)UnityEngine.Object.Instantiate(Resources.Load("Prefabs/Characters/PlayerPreview"))).GetComponent<PlayerOutfitPreview>();
        playerPreview.InitializeBase();
    }

    public void NewGame() {
        currency.NewGame();
        house.NewGame();
        Manager<LevelManager>.Instance.SetLevel();
    }

    protected override void SetData() {
        // This goes through the Gender setter, so a loaded gender that differs from the current
        // one swaps the gender meshes and resets the outfit unless the tutorial is active.
        Gender = (PlayerData.Genders)HandleData.StringToInt(1, saveData.Get("Gender"));

        currency.SetList(saveData.GetArrayList("Currency"));
        house.SetList(saveData.GetArrayList("House"));
    }

    public override void GetData(Hashtable data) {
        saveData.Set("Gender", (int)gender);
        saveData.Set("Currency", currency.GetList());
        saveData.Set("House", house.GetList());
        base.GetData(data);
    }
}
