/*
 * Runs a circle-wipe scene change. Enable starts HandleTransition, which plays the "close" clip
 * and, while the screen is covered, resets the in-game menus and rebuilds the world named by
 * TargetWorld. It then plays "open" and calls HandleComplete. During the intro tutorial the
 * rebuild is skipped and only the two clips run. TargetWorld has only a setter and is read after
 * the close clip ends, so it must be set before Enable. Disable stops whichever clip is still
 * playing.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CircleTransition : Transition
{
  private World3D.Worlds targetWorld;

  public World3D.Worlds TargetWorld
  {
    set
    {
      targetWorld = value;
    }
  }

  public override void InitializeBase()
  {
    base.InitializeBase();
    cachedTransforms.Add("CircleFadeHolder", CachedTransform.FindChild("Anchor_Center/CircleFadeHolder"));
    cachedTransforms.Add("CircleFade", cachedTransforms["CircleFadeHolder"].FindChild("CircleFade"));
    // The holder's existing scale is multiplied by ResolutionFactor rather than replaced, so that
    // the circle is sized for the current resolution.
    cachedTransforms["CircleFadeHolder"].localScale *= Manager<MenuManager>.Instance.ResolutionFactor;
  }

  public override void Enable()
  {
    base.Enable();
    StartCoroutine(HandleTransition());
  }

  public override void Disable()
  {
    base.Disable();
    cachedTransforms["CircleFade"].GetComponent<Animation>().Stop();
  }

  public override IEnumerator HandleTransition()
  {
    cachedTransforms["CircleFade"].GetComponent<Animation>().Play("close");
    // Polls once per frame until normalizedTime passes 1, which means the close clip has fully
    // played. The world is swapped only after this point, while the circle hides the screen.
    while (cachedTransforms["CircleFade"].GetComponent<Animation>()["close"].normalizedTime <= 1.0)
      yield return new WaitForSeconds(Time.deltaTime);
    // In the intro tutorial none of the menu resets, world build, ad, save or asset unload below
    // happen; only the open clip and completion follow.
    if (!Manager<TutorialManager>.Instance.IntroTutorial)
    {
      if (Manager<MenuManager>.Instance.QuickInventory.Open)
        Manager<MenuManager>.Instance.QuickInventory.ToggleQuickMenu();
      if (Manager<MenuManager>.Instance.QuickEquipment.Open)
        Manager<MenuManager>.Instance.QuickEquipment.ToggleQuickMenu();
      if (Manager<MenuManager>.Instance.InGameMenu.MenuMode == InGameMenu.MenuModes.ToolMode)
        Manager<MenuManager>.Instance.InGameMenu.MenuMode = InGameMenu.MenuModes.Default;
      // Comparing with World depends on the order of the Worlds enum; only worlds ordered up to
      // World get the equipment button.
      Manager<MenuManager>.Instance.InGameMenu.EquipmentButton.gameObject.SetActive(targetWorld <= World3D.Worlds.World);
      // The quick inventory stays visible for the same worlds as the equipment button, plus Tent.
      Manager<MenuManager>.Instance.QuickInventory.gameObject.SetActive(targetWorld <= World3D.Worlds.World || targetWorld == World3D.Worlds.Tent);
      Manager<WorldManager>.Instance.BuildWorld(targetWorld, true, true);
      Manager<StoreManager>.Instance.FillStores(targetWorld);
      Manager<GameManager>.Instance.FishSystem.Init();
      Manager<GameManager>.Instance.InsectSystem.Init();
      // Waits one frame after building the world and stores before asking for an ad.
      yield return null;
      Manager<AdvertisementManager>.Instance.ShowAd(AdvertisementType.AdsAndVideoInterstitial, false, null);
      // The transition holds, with the screen still closed, for as long as an ad is showing.
      while (Manager<AdvertisementManager>.Instance.IsShowingAdvertisement)
        yield return null;
      yield return null;
      Manager<ParseManager>.Instance.SyncSaveGame();
      // Unused assets from the old world are released and a collection is forced. The wait for the
      // unload is capped at 1.5 seconds of summed deltaTime, so a slow unload cannot keep the
      // screen closed.
      AsyncOperation unusedAssets = Resources.UnloadUnusedAssets();
      System.GC.Collect();
      float waitTime = 0.0f;
      while (!unusedAssets.isDone)
      {
        waitTime += Time.deltaTime;
        if (waitTime >= 1.5f)
          break;
        yield return null;
      }
    }
    // complete becomes true before the open clip starts, so it is already set while the circle is
    // still opening.
    complete = true;
    cachedTransforms["CircleFade"].GetComponent<Animation>().Play("open");
    yield return new WaitForSeconds(cachedTransforms["CircleFade"].GetComponent<Animation>()["open"].length);
    // Runs only after the open clip's full length has elapsed, followed by HandleComplete.
    Manager<StarterPackManager>.Instance.OpenNewStarterPack();
    HandleComplete();
  }
}
