/*
 * World map button that shows either the player's head or an NPC's quest head, with banners for
 * the NPC's quest state. SetPlayer or SetNPC creates the head under CharacterHolder and then leads
 * to UpdateFeedback. UpdateFeedback turns on the You banner for a player and at most one of the
 * four quest banners for an NPC, and raises the head when any banner shows. UpdateBanner puts the
 * banners below the head when the floater points Up. Interact opens the quest popup for the NPC's
 * active tree.
 */
using UnityEngine;

public class WorldMapButtonFloater : FloaterObject
{
    [SerializeField]
    private GameObject playerHeadPrefab;

    [SerializeField]
    private Vector3 playerHeadScale = new Vector3(140f, 140f, 140f);
    [SerializeField]
    private float bannerOffset = 86f;
    [SerializeField]
    private float headOffset = 15f;

    private NPC npc;
    private PlayerHeadPreview playerHeadPreview;
    private QuestTree questTree;
    private Transform questHead;

    public override void Initialize(string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
    {
        base.Initialize(_id, _type, _entity, _worldPosition);

        cachedTransforms.Add("CharacterHolder", CachedTransform.FindChild("CharacterHolder"));
        cachedTransforms.Add("BannerHolder", CachedTransform.FindChild("BannerHolder"));
        cachedTransforms.Add("You", cachedTransforms["BannerHolder"].FindChild("You"));
        cachedTransforms.Add("New", cachedTransforms["BannerHolder"].FindChild("New"));
        cachedTransforms.Add("Quest", cachedTransforms["BannerHolder"].FindChild("Quest"));
        cachedTransforms.Add("Updated", cachedTransforms["BannerHolder"].FindChild("Updated"));
        cachedTransforms.Add("Complete", cachedTransforms["BannerHolder"].FindChild("Complete"));
    }

    private void InitializeQuestHead()
    {
        questHead = Instantiate(npc.QuestHeadPrefab).transform;
        OriginalTransform originalTransform = new OriginalTransform(questHead, true);

        questHead.parent = cachedTransforms["CharacterHolder"];

        originalTransform.RestoreLocal(questHead);

        // npcType value 0 gets an x shift of 4 and a larger shrink, divided by 1.4 instead of 1.1.
        questHead.localPosition = new Vector3((int)npc.npcType == 0 ? 4 : 0, questHead.localPosition.y, 0f);
        questHead.localEulerAngles = Vector3.zero;
        questHead.localScale /= (int)npc.npcType == 0 ? 1.4f : 1.1f;

        SetLayer(questHead.gameObject);
    }

    public void SetNPC(NPC npc)
    {
        this.npc = npc;

        InitializeQuestHead();

        UpdateNPC();
    }

    public void UpdateNPC()
    {
        if (npc != null)
        {
            // The active tree may be null, which hides every quest banner.
            questTree = Manager<QuestManager>.Instance.GetActiveTree(npc);

            UpdateFeedback();
        }
    }

    public void SetPlayer()
    {
        // UpdatePlayer needs this preview, so SetPlayer must run before it.
        playerHeadPreview = InitializeObject(playerHeadPrefab, "PlayerHeadPreview", cachedTransforms["CharacterHolder"]) as PlayerHeadPreview;
        playerHeadPreview.CachedTransform.localScale = playerHeadScale;

        UpdatePlayer();
    }

    public void UpdatePlayer()
    {
        playerHeadPreview.UpdateOutfit();

        UpdateFeedback();
    }

    public void UpdateFeedback()
    {
        bool youVisible = playerHeadPreview != null;
        // The quest flags exclude each other: with no active quest the banner is New, Complete
        // wins over Updated, and Quest shows only when neither is set.
        bool newVisible = npc != null && questTree != null && questTree.ActiveQuest == null;
        bool completeVisible = npc != null && questTree != null && questTree.ActiveQuest != null && questTree.ActiveQuest.ObjectiveComplete;
        bool updatedVisible = npc != null && questTree != null && questTree.ActiveQuest != null && !questTree.ActiveQuest.ObjectiveComplete && questTree.ActiveQuest.ObjectiveUpdated;
        bool questVisible = npc != null && questTree != null && questTree.ActiveQuest != null && !questTree.ActiveQuest.ObjectiveComplete && !questTree.ActiveQuest.ObjectiveUpdated;
        // Any visible banner lifts the head by headOffset; with none, the head sits at y 0.
        bool feedbackVisible = youVisible || newVisible || completeVisible || updatedVisible || questVisible;

        cachedTransforms["You"].gameObject.SetActive(youVisible);
        cachedTransforms["New"].gameObject.SetActive(newVisible);
        cachedTransforms["Complete"].gameObject.SetActive(completeVisible);
        cachedTransforms["Updated"].gameObject.SetActive(updatedVisible);
        cachedTransforms["Quest"].gameObject.SetActive(questVisible);

        UpdateBanner();

        cachedTransforms["CharacterHolder"].localPosition = new Vector3(cachedTransforms["CharacterHolder"].localPosition.x, feedbackVisible ? headOffset : 0f, cachedTransforms["CharacterHolder"].localPosition.z);
    }

    protected override void OnValueChange()
    {
        // Banner placement is refreshed before the base class handles the change.
        UpdateBanner();

        base.OnValueChange();
    }

    private void UpdateBanner()
    {
        switch (targetDirection)
        {
            case TargetDirections.Up:
                // Pointing Up puts the banners bannerOffset below the holder's origin; every other
                // direction puts them the same distance above.
                cachedTransforms["BannerHolder"].localPosition = new Vector3(0f, -bannerOffset, 0f);
                break;
            default:
                cachedTransforms["BannerHolder"].localPosition = new Vector3(0f, bannerOffset, 0f);
                break;
        }
    }

    public void Interact()
    {
        // Without a tree, as on a player-only button, tapping does nothing.
        if (questTree != null)
        {
            // The tree and its active quest, which may be null, are stored on QuestManager before
            // QuestPopup opens.
            Manager<QuestManager>.Instance.LastRequestedTree = questTree;
            Manager<QuestManager>.Instance.LastRequestedQuest = questTree.ActiveQuest;

            Manager<MenuManager>.Instance.Set<Popup>("QuestPopup", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
        }
    }
}
