/*
 * Holds the language list and a folder tree of localization files, and tracks the selected
 * language. Initialize counts the enabled languages, prepares the folder, restores the language
 * saved under "Language" and loads its texts from a path built from the language name.
 * UpdateLanguage saves the choice and reloads the same way. Text lookups split a folder path on
 * '/' and fall back to default text supplied by the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LocalizationManager : Manager<LocalizationManager>
{

    public enum Languages
    {
        English_US,
        German,
        Dutch,
        Spanish,
        French,
        Italian,
        Portuguese,
        Chinese,
        Russian,
        Greek,
        Turkish
    }

    [SerializeField]
    private LocalizationFolder localizationFolder = new LocalizationFolder("Localization");
    [SerializeField]
    private List<LocalizationLanguage> localizationLanguages = new List<LocalizationLanguage>();
    [SerializeField]
    private int selectedLocalizationLanguage;
    [SerializeField]
    private bool importAfterExport = true;

    private string[] localizationLanguageNames;

    private Languages language;
    private int activeLanguages = 1;

    private List<LocalizedObject> activeLocalizedObjects = new List<LocalizedObject>();
    
    public LocalizationFolder LocalizationFolder
    {
        get { return localizationFolder; }
    }
    public List<LocalizationLanguage> LocalizationLanguages
    {
        get { return localizationLanguages; }
    }
    public int SelectedLocalizationLanguage
    {
        get { return selectedLocalizationLanguage; }
        set { selectedLocalizationLanguage = value; }
    }
    public bool ImportAfterExport
    {
        get { return importAfterExport; }
        set { importAfterExport = value; }
    }
    public string[] LocalizationLanguageNames
    {
        get
        {
            // The array is reallocated only when the count changes; otherwise the same array is
            // refilled on each read, so earlier holders see the new names.
            if (localizationLanguageNames == null || localizationLanguageNames.Length != localizationLanguages.Count)
            {
                localizationLanguageNames = new string[localizationLanguages.Count];
            }
            
            for (int i = 0; i < localizationLanguages.Count; ++i)
            {
                localizationLanguageNames[i] = localizationLanguages[i].Language.ToString();
            }
            
            return localizationLanguageNames;
        }
    }

    public Languages Language
    {
        get { return language; }
        set { language = value; }
    }

    public string LanguageName
    {
        // Indexes the list by enum value, so localizationLanguages must follow the enum order.
        get { return localizationLanguages[(int)language].DisplayName; }
    }
    public int ActiveLanguages
    {
        get { return activeLanguages; }
    }
    public List<LocalizedObject> ActiveLocalizedObjects
    {
        get { return activeLocalizedObjects; }
    }
    public bool LanguageSelectEnabled
    {
        get { return activeLanguages > 1; }
    }

    public override void Initialize()
    { 
        base.Initialize();

        // Only enabled languages count, and LanguageSelectEnabled needs at least two.
        activeLanguages = localizationLanguages.FindAll(l => l.IsEnabled).Count;

        localizationFolder.Initialize();
        
        // The saved int is cast back to the enum, so saved choices depend on the enum order
        // staying the same.
        language = (Languages)HandleData.GetInt("Language");
        UpdateLocalizationObjects(language);
    }

    public LocalizationFile AddLocalizationFile(List<string> folders, string fileName)
    {
        return localizationFolder.AddLocalizationFile(folders, fileName);
    }
    
    public void UpdateLocalizationObjects(Languages language)
    {
        // For German, texts load from "Data/Localization/German".
        localizationFolder.UpdateLocalizationObjects(string.Format("Data/Localization/{0}", language));
    }
    public void UpdateLanguage(Languages _language)
    {
        language = _language;

        HandleData.SetInt("Language", (int)language);
       
        UpdateLocalizationObjects(language);
    }

    public LocalizationFile FindLocalizationFile(string folderPath, string fileName)
    {
        List<string> folders = new List<string>(folderPath.Split('/'));
        // The path starts below the root folder, so the root keeps its first entry.
        return localizationFolder.FindLocalizationFile(folders, fileName, false);
    }
    public string FindLocalizedObject(string folderPath, string fileName, string objectName, string defaultText = null)
    {
        // For English_US, the first enum value, a non-empty default is returned without any
        // lookup.
        if ((int)language == 0 && !string.IsNullOrEmpty(defaultText))
            return defaultText;

        LocalizationFile file = FindLocalizationFile(folderPath, fileName);
        // A missing file gives empty text, and a missing object gives the null default. In both
        // cases defaultText is returned, and it may be null.
        string text = file != null ? file.Objects.Get(objectName, null) : string.Empty;
        return string.IsNullOrEmpty(text) ? defaultText : text;
    }
}
