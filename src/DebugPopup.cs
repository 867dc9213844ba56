/*
 * Presents a paged menu over a tree of DebugOptions, showing at most maxOptions buttons per page.
 * InitializeBase builds the button pool numbered from 1, builds a fixed option tree and shows its
 * root. UpdateOptions redraws the current page of the chosen node and toggles the inactive
 * overlays. Next and Previous change the page, PreviousOptions moves up to the parent node, and
 * Close goes through MenuManager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class DebugPopup : Popup
{
    [SerializeField]
    private GameObject debugButtonPrefab;

    private DebugOptions options;

    private DebugOptions selectedOptions;

    private UIGrid optionGrid;

    private UILabel optionsLabel;

    private int currentPage;

    private List<DebugButton> debugButtons = new List<DebugButton>();

    /// <summary>
    /// Recomputed only when a different option node is chosen.
    /// </summary>
    private int totalPages = 1;

    /// <summary>
    /// Sizes the button pool and the page length; both must agree, since UpdateOptions indexes the
    /// buttons by slot.
    /// </summary>
    private int maxOptions = 8;

    public override void InitializeBase()
    {
        base.InitializeBase();
        this.cachedTransforms.Add("PreviousOptionsInactive", this.cachedTransforms["PopupPanel"].FindChild("Content/PreviousOptions/Disabled"));
        this.cachedTransforms.Add("PreviousInactive", this.cachedTransforms["PopupPanel"].FindChild("Content/PreviousButton/Inactive"));
        this.cachedTransforms.Add("NextInactive", this.cachedTransforms["PopupPanel"].FindChild("Content/NextButton/Inactive"));
        this.cachedTransforms.Add("Grid", this.cachedTransforms["PopupPanel"].FindChild("Content/Grid"));
        this.optionsLabel = this.cachedTransforms["PopupPanel"].FindChild("Content/PreviousOptions/Title").GetComponent<UILabel>();
        this.optionGrid = this.cachedTransforms["Grid"].GetComponent<UIGrid>();
        this.InitializeObjects<DebugButton>(this.debugButtons, this.maxOptions, this.debugButtonPrefab, this.cachedTransforms["Grid"], default(Vector3));
        this.debugButtons.ForEach(delegate(DebugButton b)
        {
            // Buttons are numbered 1 to 8 by their position in the pool.
            b.Initialize(this.debugButtons.IndexOf(b) + 1);
        });
        this.options = new DebugOptions("Main menu", null, new DebugOption[]
        {
            new DebugOption("Button1", "Sub1", new DebugOption[]
            {
                new DebugOption("Button1A"),
                new DebugOption("Button1B", "Sub1B", new DebugOption[]
                {
                    new DebugOption("Button1B1"),
                    new DebugOption("Button1B2")
                }),
                new DebugOption("Button1C")
            }),
            new DebugOption("Button2")
        });
        this.UpdateOptions(this.options);
    }

    private void Update()
    {
    }

    public void UpdateOptions(DebugOptions _selectedOptions)
    {
        // The page resets only when switching to another node; re-showing the same node keeps
        // currentPage, which Next and Previous rely on. For example, 17 options give ceil(17/8) =
        // 3 pages.
        if (this.selectedOptions != _selectedOptions)
        {
            this.currentPage = 0;
            this.totalPages = Mathf.CeilToInt((float)_selectedOptions.Options.Count / (float)this.maxOptions);
        }
        this.selectedOptions = _selectedOptions;
        this.optionsLabel.text = this.selectedOptions.Title;
        // The first option index on this page. For example, page 2 covers options 16 to 23, and
        // slots past the option count get null.
        int num = this.currentPage * this.maxOptions;
        for (int i = num; i < this.maxOptions + num; i++)
        {
            this.debugButtons[i - num].UpdateButton((this.selectedOptions.Options.Count <= i) ? null : this.selectedOptions.Options[i]);
        }
        this.optionGrid.Reposition();
        // Each overlay is active when its move is not possible.
        this.cachedTransforms["NextInactive"].gameObject.SetActive(!this.HasNextPage);
        this.cachedTransforms["PreviousInactive"].gameObject.SetActive(!this.HasPreviousPage);
        this.cachedTransforms["PreviousOptionsInactive"].gameObject.SetActive(!this.HasPreviousOptions);
    }

    private bool HasPreviousOptions
    {
        get
        {
            // True only for a node that has a parent, so the root cannot go back.
            return this.selectedOptions != null && this.selectedOptions.ParentOptions != null;
        }
    }

    public void PreviousOptions()
    {
        if (this.HasPreviousOptions)
        {
            this.UpdateOptions(this.selectedOptions.ParentOptions);
        }
    }

    private bool HasNextPage
    {
        get
        {
            // For example, with 3 pages, page 1 can advance and page 2 cannot; a single page never
            // can.
            return this.totalPages > 1 && this.currentPage + 1 < this.totalPages;
        }
    }

    public void Next()
    {
        if (this.HasNextPage)
        {
            this.currentPage++;
            this.UpdateOptions(this.selectedOptions);
        }
    }

    private bool HasPreviousPage
    {
        get
        {
            // False on page 0 and whenever there is only one page.
            return this.totalPages > 1 && this.currentPage - 1 >= 0;
        }
    }

    public void Previous()
    {
        if (this.HasPreviousPage)
        {
            this.currentPage--;
            this.UpdateOptions(this.selectedOptions);
        }
    }

    public override void Close()
    {
        // Closes by calling MenuManager.Set with an empty name instead of base.Close.
        Manager<MenuManager>.Instance.Set<DebugPopup>(string.Empty, MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable, MenuManager.EnableTypes.Enable, false);
    }
}
