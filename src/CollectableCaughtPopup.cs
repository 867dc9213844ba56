/*
 * Shows one collectable item after it is caught or viewed: its 3D model, name, description, length
 * on a ruler with a pointer, the local record, and a list of top global Steam leaderboard entries.
 * InitializeBase resolves child transforms and labels into name-keyed dictionaries that every
 * later method reads. Initialize builds a pool of score rows under the rank grid. UpdatePanel
 * fills the information side from the item and the `length` field, clears the rows and shows the
 * retrieving indicator. RetrieveScores gets a leaderboard handle, either cached or found or
 * created through Steam, and then downloads entries; the download callback fills the rows, hides
 * the indicator and scrolls toward the player's row. Share opens the Facebook share popup for
 * caught items or closes the popup.
 */
using Pathfinding.Serialization.JsonFx;
using Steamworks;
using System;
using System.Collections.Generic;
using UnityEngine;

public class CollectableCaughtPopup : Popup
{
    /// <summary>
    /// Read only by Share to choose between the Catch and Find share actions; types other than bug,
    /// fish, shell or fossil share nothing.
    /// </summary>
    protected ItemCollectableData.CollectableTypes collectableType = ItemCollectableData.CollectableTypes.Bug;

    /// <summary>
    /// Key for LeaderboardManager.GetLocalRecord, used for the record label.
    /// </summary>
    protected string scoreId = string.Empty;

    /// <summary>
    /// Key into LeaderboardManager.SteamLeaderboards and, when no handle is cached there, the
    /// leaderboard name sent to FindOrCreateLeaderboard.
    /// </summary>
    protected string leaderboardId = string.Empty;

    /// <summary>
    /// Stored by UpdatePanel and read by Share; sharing happens only when it is true.
    /// </summary>
    private bool isCaught;

    [SerializeField]
    private GameObject collectableScorePrefab;

    protected Item item;

    /// <summary>
    /// No code in this class assigns it, but its value drives the length label, the ruler numbers,
    /// the pointer position and whether the title is shown.
    /// </summary>
    protected float length;

    /// <summary>
    /// Filled once in InitializeBase; Dictionary.Add throws on a duplicate key, so InitializeBase
    /// must not run twice on the same instance.
    /// </summary>
    protected Dictionary<string, UILabel> labels = new Dictionary<string, UILabel>();

    protected LocalizedObject titleLocalizedObject;

    private Renderer cachedRenderer;

    private MeshFilter cachedMeshFilter;

    private UIGrid grid;

    protected UIPanel panel;

    protected UIScrollView scrollView;

    /// <summary>
    /// Number of row heights the rank panel is scrolled down, reset by UpdatePanel and set from the
    /// player's rank in LoadPlayerDataSuccessful.
    /// </summary>
    private int focusedIndex;

    /// <summary>
    /// Resting position of the rank panel, captured once so that Reposition offsets from it instead
    /// of piling offsets onto earlier ones.
    /// </summary>
    protected Vector3 panelPosition = Vector3.zero;

    /// <summary>
    /// Reused score rows, filled in rank order by OnDownloadLeaderboardEntries and cleared by
    /// UpdatePanel.
    /// </summary>
    protected List<LeaderboardScoreField> collectableScores = new List<LeaderboardScoreField>();

    public override void InitializeBase()
    {
        base.InitializeBase();
        // Order matters: "Information" and "RankGrid" must be cached before the lookups below that
        // search beneath them, and "PopupPanel" comes from the base class.
        this.cachedTransforms.Add("Information", this.cachedTransforms["PopupPanel"].FindChild("Content/InformationPanel/Information"));
        this.cachedTransforms.Add("Title", this.cachedTransforms["PopupPanel"].FindChild("Content/Header/Title"));
        this.cachedTransforms.Add("Record", this.cachedTransforms["PopupPanel"].FindChild("Content/Header/Record"));
        this.cachedTransforms.Add("Object", this.cachedTransforms["Information"].FindChild("CollectablePanel/ObjectHolder/Object"));
        this.cachedTransforms.Add("RankGrid", this.cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/RankPanel/RankGrid"));
        this.cachedTransforms.Add("Ruler1", this.cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_1"));
        this.cachedTransforms.Add("Ruler2", this.cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_2"));
        this.cachedTransforms.Add("Pointer", this.cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Pointer"));
        this.cachedTransforms.Add("ContinueButton", this.cachedTransforms["PopupPanel"].FindChild("Content/ContinueButton"));
        this.cachedTransforms.Add("ShareButton", this.cachedTransforms["PopupPanel"].FindChild("Content/ShareButton"));
        this.cachedTransforms.Add("ShowLeaderboard", this.cachedTransforms["RankGrid"].FindChild("ShowLeaderboardButton"));
        this.cachedTransforms.Add("RetrievingScores", this.cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/RetrievingScores"));
        this.titleLocalizedObject = this.cachedTransforms["Title"].GetComponent<LocalizedObject>();
        this.labels.Add("Title", this.cachedTransforms["Title"].GetComponent<UILabel>());
        this.labels.Add("Species", this.cachedTransforms["Information"].FindChild("Species/Label").GetComponent<UILabel>());
        this.labels.Add("Record", this.cachedTransforms["Information"].FindChild("Record/Label").GetComponent<UILabel>());
        this.labels.Add("Length", this.cachedTransforms["Information"].FindChild("Length/Label").GetComponent<UILabel>());
        this.labels.Add("Description", this.cachedTransforms["Information"].FindChild("Description/Label").GetComponent<UILabel>());
        // Caches the ruler tick labels Length_0 to Length_3 as "Ruler0" to "Ruler3"; Length_1 and
        // Length_2 were also cached above as transforms so that AlignPointer can measure one tick
        // interval.
        for (int i = 0; i < 4; i++)
        {
            this.labels.Add("Ruler" + i, this.cachedTransforms["Information"].FindChild("CollectablePanel/Ruler/Length_" + i).GetComponent<UILabel>());
        }
        this.cachedRenderer = this.cachedTransforms["Object"].GetComponent<Renderer>();
        this.cachedMeshFilter = this.cachedTransforms["Object"].GetComponent<MeshFilter>();
        this.grid = this.cachedTransforms["RankGrid"].GetComponent<UIGrid>();
        // The clipping panel is the rank grid's parent, and the scroll view lives on that same
        // object.
        this.panel = this.cachedTransforms["RankGrid"].parent.GetComponent<UIPanel>();
        this.scrollView = this.panel.GetComponent<UIScrollView>();
        this.grid = this.cachedTransforms["RankGrid"].GetComponent<UIGrid>();
        this.panelPosition = this.panel.cachedTransform.localPosition;
    }

    protected override void Initialize()
    {
        base.Initialize();
        // Creates 11 score rows; the download callback writes its entries into these rows by
        // index.
        this.InitializeObjects<LeaderboardScoreField>(this.collectableScores, 11, this.collectableScorePrefab, this.cachedTransforms["RankGrid"], default(Vector3));
    }

    public override void Enable()
    {
        base.Enable();
        // Formats the rankings heading with Constants.NUMBER_OF_RANKS as its argument.
        this.cachedTransforms["PopupPanel"].FindChild("Content/FriendRankings/Background/Title/Title").GetComponent<LocalizedObject>().UpdateLabel(string.Empty, new object[]
        {
            Constants.NUMBER_OF_RANKS
        });
    }

    private void Reposition()
    {
        // The scroll data is reset and the grid laid out before the offset is applied, so the
        // shift starts from a fresh layout.
        this.scrollView.ResetData();
        this.grid.Reposition();
        // Moving the panel up while moving the clip window down by the same amount scrolls the
        // content. For example, cellHeight 40 and focusedIndex 3 give a +120 y shift and a clip
        // offset of -120, which hides the first three rows.
        this.panel.cachedTransform.localPosition = this.panelPosition + new Vector3(0f, this.grid.cellHeight * (float)this.focusedIndex, 0f);
        this.panel.clipOffset = new Vector2(0f, -this.grid.cellHeight * (float)this.focusedIndex);
    }

    /// <summary>
    /// Fills the information side at once and resets the rankings side to its "retrieving" state;
    /// the rows are filled later by the Steam callbacks.
    /// </summary>
    public virtual void UpdatePanel(Item item, bool isCaught, bool retrieveScores = false)
    {
        this.item = item;
        this.isCaught = isCaught;
        if (this.item != null)
        {
            this.item.CreateItemAppearence();
        }
        if (isCaught)
        {
            // The collect achievement is checked only for a real catch, not when an item is only
            // viewed.
            Manager<AchievementsManager>.Instance.HandleCollectAchievement(false);
        }
        this.focusedIndex = 0;
        // Clears the rows from any earlier item and resets the scroll, so stale ranks do not show
        // while new scores load.
        this.collectableScores.HandleAction((LeaderboardScoreField s) => s.Clear());
        this.cachedTransforms["ShowLeaderboard"].gameObject.SetActive(false);
        this.cachedTransforms["RetrievingScores"].gameObject.SetActive(true);
        this.cachedTransforms["Object"].SetLocal(item.CurrentStage.InventoryData.TransformData.TransformData, false);
        item.UpdateMesh(this.cachedMeshFilter);
        item.UpdateMaterials(this.cachedRenderer, false);
        // The title is filled when the item was caught or has a recorded length; otherwise it is
        // blanked.
        this.UpdateInformation(isCaught || this.length > 0f);
        // "F" is fixed-point formatting, so the length and the record show the culture's default
        // number of decimals.
        this.labels["Length"].text = this.length.ToString("F");
        this.labels["Record"].text = Manager<LeaderboardManager>.Instance.GetLocalRecord(this.scoreId).ToString("F");
        for (int i = 0; i < 4; i++)
        {
            // `index` is 0 below length 1, 1 at exactly 1, and 2 above 1. Label i is i +
            // ceil(length) - index. For length 2.3 this gives 1,2,3,4; for 1.0 it gives 0,1,2,3;
            // for 0.4 it gives 1,2,3,4.
            int index = (this.length >= 1f) ? ((this.length != 1f) ? 2 : 1) : 0;
            this.labels["Ruler" + i].text = ((double)i + Math.Ceiling((double)this.length) - (double)index).ToString();
        }
        this.AlignPointer();
        if (retrieveScores)
        {
            // This goes through LeaderboardManager rather than calling this class's own
            // RetrieveScores directly.
            Manager<LeaderboardManager>.Instance.RetrieveScores(false);
        }
    }

    public void RetrieveScores()
    {
        // A cached handle lets the download start at once. Otherwise a second round trip finds or
        // creates the board (descending, numeric) and OnFindOrCreateLeaderboard then downloads
        // from it.
        if (Manager<LeaderboardManager>.Instance.SteamLeaderboards.ContainsKey(this.leaderboardId))
        {
            // Requests the global range 0 to 9 and registers OnDownloadLeaderboardEntries for the
            // result.
            SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntries(Manager<LeaderboardManager>.Instance.SteamLeaderboards[this.leaderboardId], ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, 9);
            CallResult<LeaderboardScoresDownloaded_t> callResult = new CallResult<LeaderboardScoresDownloaded_t>(this.OnDownloadLeaderboardEntries);
            callResult.Set(hAPICall, null);
        }
        else
        {
            SteamAPICall_t hAPICall2 = SteamUserStats.FindOrCreateLeaderboard(this.leaderboardId, ELeaderboardSortMethod.k_ELeaderboardSortMethodDescending, ELeaderboardDisplayType.k_ELeaderboardDisplayTypeNumeric);
            CallResult<LeaderboardFindResult_t> callResult2 = new CallResult<LeaderboardFindResult_t>(this.OnFindOrCreateLeaderboard);
            callResult2.Set(hAPICall2, null);
        }
    }

    /// <summary>
    /// Second step of the uncached path: downloads the same global range using the handle that
    /// Steam returned.
    /// </summary>
    private void OnFindOrCreateLeaderboard(LeaderboardFindResult_t param, bool biofailure)
    {
        SteamAPICall_t hAPICall = SteamUserStats.DownloadLeaderboardEntries(param.m_hSteamLeaderboard, ELeaderboardDataRequest.k_ELeaderboardDataRequestGlobal, 0, 9);
        CallResult<LeaderboardScoresDownloaded_t> callResult = new CallResult<LeaderboardScoresDownloaded_t>(this.OnDownloadLeaderboardEntries);
        callResult.Set(hAPICall, null);
    }

    /// <summary>
    /// Copies each downloaded entry out of Steam, writes entry j into row j and flags the row
    /// belonging to the local Steam user, then passes all entry owners to LoadPlayerDataSuccessful.
    /// </summary>
    private void OnDownloadLeaderboardEntries(LeaderboardScoresDownloaded_t param, bool biofailure)
    {
        List<LeaderboardEntry_t> entries = new List<LeaderboardEntry_t>();
        for (int i = 0; i < param.m_cEntryCount; i++)
        {
            LeaderboardEntry_t item;
            SteamUserStats.GetDownloadedLeaderboardEntry(param.m_hSteamLeaderboardEntries, i, out item, null, 0);
            entries.Add(item);
        }
        List<CSteamID> players = new List<CSteamID>();
        for (int j = 0; j < entries.Count; j++)
        {
            this.collectableScores[j].UpdateScore(entries[j], entries[j].m_steamIDUser == SteamUser.GetSteamID());
            players.Add(entries[j].m_steamIDUser);
        }
        // All three branches pass the same list on to LoadPlayerDataSuccessful.
        if (this.collectableScores.Find((LeaderboardScoreField s) => s.IsPlayerScore) != null)
        {
            this.LoadPlayerDataSuccessful(players);
        }
        else if (Manager<LeaderboardManager>.Instance.GetLocalRecord(this.scoreId) > 0f)
        {
            this.LoadPlayerDataSuccessful(players);
        }
        else
        {
            this.LoadPlayerDataSuccessful(players);
        }
    }

    /// <summary>
    /// Matches each player to the row whose PlayerId equals the ID's string form, lets that row
    /// load the player's information, then hides the indicator and scrolls.
    /// </summary>
    public void LoadPlayerDataSuccessful(List<CSteamID> players)
    {
        Debug.Log(string.Format("[LoadPlayerDataSuccessful] Retrieved {0} players", players.Count));
        using (List<CSteamID>.Enumerator enumerator = players.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                CSteamID player = enumerator.Current;
                LeaderboardScoreField leaderboardScoreField = this.collectableScores.Find((LeaderboardScoreField s) => s.PlayerId == player.ToString());
                if (leaderboardScoreField != null)
                {
                    leaderboardScoreField.UpdateInformation(player);
                }
            }
        }
        this.cachedTransforms["RetrievingScores"].gameObject.SetActive(false);
        int playerIndex = this.collectableScores.FindIndex((LeaderboardScoreField s) => s.IsPlayerScore);
        // Aims the scroll at a few rows above the player's row: 2 above normally, 3 when the
        // player is the last entry. For example, the player at index 5 of 10 gives 3, and at index
        // 9 of 10 gives 6. The result then passes through the Min(0) extension.
        this.focusedIndex = (playerIndex - ((playerIndex == players.Count - 1) ? 3 : 2)).Min(0);
        this.Reposition();
    }

    public void ShowLeaderboard()
    {
        Manager<LeaderboardManager>.Instance.ShowLeaderboard(this.leaderboardId);
    }

    private void UpdateInformation(bool isCollected)
    {
        if (isCollected)
        {
            // Collected items get the upper-cased localized name inserted into the localized title
            // format.
            this.titleLocalizedObject.UpdateLabel(string.Empty, new object[]
            {
                this.item.LocalizedDisplayName.ToUpper()
            });
        }
        else
        {
            this.labels["Title"].text = string.Empty;
        }
        // Species and description are always shown, even when the title is blank.
        this.labels["Species"].text = this.item.LocalizedDisplayName;
        this.labels["Description"].text = this.item.LocalizedDescription;
    }

    private void AlignPointer()
    {
        // The fractional part of the length, with whole numbers treated as 1, so 3.0 points at the
        // end of a unit rather than its start.
        float fraction = this.length - (int)this.length;
        if (fraction == 0f)
        {
            fraction = 1f;
        }
        // The pointer offset is measured in tick intervals. For example, length 2.3 gives 0.3 -
        // 0.5 = -0.2, length 3.0 gives 0.5, and length 0.4 (up to 1) gives -(1.5 - 0.4) = -1.1.
        float offset = (this.length <= 1f) ? (-(1.5f - this.length)) : (fraction - 0.5f);
        Vector3 localPosition = this.cachedTransforms["Pointer"].localPosition;
        // One tick interval is the x distance between Length_1 and Length_2; with a 50-unit
        // spacing and length 2.3, the pointer x is -10.
        localPosition.x = (this.cachedTransforms["Ruler2"].localPosition.x - this.cachedTransforms["Ruler1"].localPosition.x) * offset;
        this.cachedTransforms["Pointer"].localPosition = localPosition;
    }

    public void Share()
    {
        // Sharing needs both a real catch and the player's ShareMessages option; in every other
        // case the popup simply closes.
        if (this.isCaught && Manager<DataManager>.Instance.Options.ShareMessages)
        {
            if (this.collectableType == ItemCollectableData.CollectableTypes.Bug || this.collectableType == ItemCollectableData.CollectableTypes.Fish)
            {
                Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Catch, this.item.ID, FacebookManager.ScreenshotType.TakeScreenshot, this, null));
            }
            else if (this.collectableType == ItemCollectableData.CollectableTypes.Shell || this.collectableType == ItemCollectableData.CollectableTypes.Fossil)
            {
                Manager<FacebookManager>.Instance.StartCoroutine(Manager<FacebookManager>.Instance.ShowSharePopup(OpenGraph.GraphAction.Find, this.item.ID, FacebookManager.ScreenshotType.TakeScreenshot, this, null));
            }
        }
        else
        {
            this.Close();
        }
    }
}
