/*
 * Keeps the player's settings as flags and persists them through the SavableHashtable base. Each
 * Toggle method flips one flag and saves the game at once. Only ToggleMusic also applies its
 * change, by muting or unmuting the audio manager. On load, SetData reads every flag from saveData
 * and then applies the music state. On save, GetData writes the flags into saveData before calling
 * the base class.
 */
using UnityEngine;
using System.Collections;

public class Options : SavableHashtable
{
    #region Variables

    private CameraOption.Modes cameraMode;

    // Player movement default: false = jog, true = run
    private bool defaultIsRunning = false;
    /// <summary>
    /// Like defaultIsRunning, this starts false while the other flags start true, and SetData and
    /// GetData treat the two groups differently.
    /// </summary>
    private bool enhancableTimers = false;

    private bool musicEnabled = true;
    private bool soundEnabled = true;

    private bool notifyEvents = true;
    private bool notifyFeatures = true;

    private bool shareMessages = true;

    private bool adTimers = true;

    #endregion

    #region Initialize

    public Options() { }

    #endregion

    #region Properties

    public bool MusicEnabled { get { return this.musicEnabled; } set { this.musicEnabled = value; } }
    public bool SoundEnabled { get { return this.soundEnabled; } set { this.soundEnabled = value; } }

    public bool NotifyEvents { get { return this.notifyEvents; } set { this.notifyEvents = value; } }
    public bool NotifyFeatures { get { return this.notifyFeatures; } set { this.notifyFeatures = value; } }

    public bool ShareMessages { get { return this.shareMessages; } set { this.shareMessages = value; } }

    public bool AdTimers { get { return this.adTimers; } set { this.adTimers = value; } }

    public CameraOption.Modes CameraMode { get { return this.cameraMode; } set { this.cameraMode = value; } }
    public bool DefaultIsRunning { get { return this.defaultIsRunning; } set { this.defaultIsRunning = value; } }
    public bool EnhancableTimers { get { return this.enhancableTimers; } set { this.enhancableTimers = value; } }

    #endregion

    #region Functions

    public void ToggleMusic()
    {
        this.musicEnabled = !musicEnabled;
        
        this.UpdateMusic();
        
        HandleData.SaveGame();
    }

    public void UpdateMusic()
    {
        // Shared by ToggleMusic and SetData; setting MusicEnabled directly does not reach the
        // audio manager.
        if (this.musicEnabled) { Manager<AudioManager>.Instance.Unmute(); }
        else { Manager<AudioManager>.Instance.Mute(); }
    }

    public void ToggleSound()
    {
        this.soundEnabled = !soundEnabled;

        HandleData.SaveGame();
    }

    public void ToggleMovement()
    {
        this.defaultIsRunning = !defaultIsRunning;

        HandleData.SaveGame();
    }

    public void ToggleTimers()
    {
        this.enhancableTimers = !enhancableTimers;
        
        HandleData.SaveGame();
    }

    public void ToggleNotifyEvents()
    {
        this.notifyEvents = !notifyEvents;

        HandleData.SaveGame();
    }

    public void ToggleNotifyFeatures()
    {
        this.notifyFeatures = !notifyFeatures;

        HandleData.SaveGame();
    }

    public void ToggleShareMessages()
    {
        this.shareMessages = !shareMessages;

        HandleData.SaveGame();
    }

    public void ToggleAdTimers()
    {
        this.adTimers = !adTimers;
        
        HandleData.SaveGame();
    }

    protected override void SetData()
    {
        // The first StringToBool argument matches each field's initializer: true for the six flags
        // that start on, false for DefaultIsRunning and EnhancableTimers.
        this.musicEnabled = HandleData.StringToBool(true, this.saveData.Get("Music"));
        this.soundEnabled = HandleData.StringToBool(true, this.saveData.Get("Sound"));

        this.notifyEvents = HandleData.StringToBool(true, this.saveData.Get("NotifyEvents"));
        this.notifyFeatures = HandleData.StringToBool(true, this.saveData.Get("NotifyFeatures"));

        this.shareMessages = HandleData.StringToBool(true, this.saveData.Get("ShareMessages"));

        this.adTimers = HandleData.StringToBool(true, this.saveData.Get("AdTimers"));

        this.defaultIsRunning = HandleData.StringToBool(false, this.saveData.Get("DefaultIsRunning"));
        this.enhancableTimers = HandleData.StringToBool(false, this.saveData.Get("EnhancableTimers"));

        // Applies the loaded music flag, since assigning the field alone mutes or unmutes nothing.
        this.UpdateMusic();
    }
    
    public override void GetData(Hashtable data)
    {
        // The third SetIf argument is the negated flag for options that start true and the flag
        // itself for the two that start false, so it is true exactly when the value differs from
        // its initializer. Example: music off gives SetIf("Music", false, true), while running off
        // gives SetIf("DefaultIsRunning", false, false).
        this.saveData.SetIf("Music", this.musicEnabled, !this.musicEnabled);
        this.saveData.SetIf("Sound", this.soundEnabled, !this.soundEnabled);

        this.saveData.SetIf("NotifyEvents", this.notifyEvents, !this.notifyEvents);
        this.saveData.SetIf("NotifyFeatures", this.notifyFeatures, !this.notifyFeatures);

        this.saveData.SetIf("ShareMessages", this.shareMessages, !this.shareMessages);

        this.saveData.SetIf("AdTimers", this.adTimers, !this.adTimers);

        this.saveData.SetIf("DefaultIsRunning", this.defaultIsRunning, this.defaultIsRunning);
        this.saveData.SetIf("EnhancableTimers", this.enhancableTimers, this.enhancableTimers);
        
        base.GetData(data);
    }

    #endregion
}
