/*
 * Lets the player choose between a local and a cloud save. Each button holds a save string and
 * shows the player level read from it. Picking a save uploads the other one as a backup through
 * ParseManager. On success, a local choice is saved and synchronized; a cloud choice becomes the
 * active save, and the game is then frozen behind a restart message.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChooseSaveGamePopup : Popup
{
	SelectSaveGameButton selectedSaveGameButton;
	SelectSaveGameButton localSaveGameButton;
	SelectSaveGameButton cloudSaveGameButton;
    
	public override void Enable()
	{
		base.Enable();
		// Saves the current game as soon as the popup opens, before either save is chosen.
		HandleData.SaveGame();
	}
	
	public override void InitializeBase ()
	{
		base.InitializeBase ();
		
		cachedTransforms.Add("Content", cachedTransforms["PopupPanel"].FindChild("Content"));
		
		localSaveGameButton = CachedTransforms["Content"].FindChild("LocalSaveButton").GetComponent<SelectSaveGameButton>();
		localSaveGameButton.SaveGameType = SelectSaveGameButton.SaveGameTypes.Local;
		localSaveGameButton.Init();
		
		cloudSaveGameButton = CachedTransforms["Content"].FindChild("FacebookSaveButton").GetComponent<SelectSaveGameButton>();
		cloudSaveGameButton.SaveGameType = SelectSaveGameButton.SaveGameTypes.Cloud;
		cloudSaveGameButton.Init();
	}
	
	public void AssignSaveGames(string localSave, string cloudSave)
	{
		AssignSaveGame(localSaveGameButton, localSave);
		AssignSaveGame(cloudSaveGameButton, cloudSave);
	}
	
	public void AssignSaveGame(SelectSaveGameButton button, string saveGame)
	{
		button.SaveGame = saveGame;
		
		if(!string.IsNullOrEmpty(saveGame))
		{
			// The level shown comes from the XP value under the LevelManager entry of the decoded
			// JSON. An empty or null save shows level 1.
			Dictionary<string, object> data = (Dictionary<string, object>)Prime31.Json.decode(saveGame);
			Dictionary<string, object> levelData = (Dictionary<string, object>)data["LevelManager"];
			
			button.UpdateLevellabel(Manager<LevelManager>.Instance.GetLevelFromXP(System.Convert.ToInt32(levelData["XP"])));
		}
		else
		{		
			button.UpdateLevellabel(1);
		}
	}
	
	public void SelectSaveGame(SelectSaveGameButton button)
	{
		Debug.Log("SelectSaveGame");
		selectedSaveGameButton = button;
		Debug.Log(selectedSaveGameButton == localSaveGameButton ? "Localsave" : "CloudSave");
		ConfirmSaveGame();
	}
	
	private void ConfirmSaveGame()
	{
		(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).UpdateMessage(ProgressMessage.MessageTypes.PleaseWait);
		Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable,  MenuManager.EnableTypes.Enable, false);
        
		FBUser user = Manager<FacebookManager>.Instance.LoggedInUser;
		ParseManager parseManager = Manager<ParseManager>.Instance;
		
		string functionName = "BackupSaveData";
		
		Dictionary<string, object> data = new Dictionary<string, object>();
		data.Add("name", user.DisplayName);
		data.Add("profileId", user.ProfileID);
		// The backup holds the save that was not chosen, labelled by its type: choosing local
		// backs up the cloud save, and the reverse.
		data.Add("backupType", selectedSaveGameButton == localSaveGameButton ? "CloudSave" : "Localsave");
		data.Add("data", selectedSaveGameButton == localSaveGameButton ? cloudSaveGameButton.SaveGame : localSaveGameButton.SaveGame);
		
		// Everything below runs only in the success callback of the backup upload.
		parseManager.Save(functionName, data, () => {
			if(selectedSaveGameButton.SaveGameType == SelectSaveGameButton.SaveGameTypes.Local)
			{
				HandleData.SaveGame();
            
				// Local choice: after the sync finishes, the manual-sync flag is cleared, the
				// synced-once flag is set, both popups close and sync is allowed again.
				Manager<ParseManager>.Instance.Synchronize(false, () => {
					HandleData.SetInt("NeedsManualSync", 0);
					HandleData.SetInt("SyncedOnce", 1);
     
					(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).Close();
					(Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup") as ChooseSaveGamePopup).Close();
					
					Manager<ParseManager>.Instance.AllowParseSync();
				});
			}
			else if(selectedSaveGameButton.SaveGameType == SelectSaveGameButton.SaveGameTypes.Cloud)
			{
				// Cloud choice: sync is stopped, the cloud save string is written under the active
				// save ID, and the flags are set as in the local branch.
				Manager<ParseManager>.Instance.StopParseSync();				
				HandleData.SetString(HandleData.ActiveSaveId, selectedSaveGameButton.SaveGame);
				HandleData.SetInt("NeedsManualSync", 0);
				HandleData.SetInt("SyncedOnce", 1);

				(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).Close();
				(Manager<MenuManager>.Instance.Get<Popup>("ChooseSaveGamePopup") as ChooseSaveGamePopup).Close();
					
				(Manager<MenuManager>.Instance.Get<Message>("ProgressMessage") as ProgressMessage).UpdateMessage(ProgressMessage.MessageTypes.RestartGame);
				Manager<MenuManager>.Instance.Set<Message>("ProgressMessage", MenuManager.TransitionTypes.None, MenuManager.DisableTypes.Disable,  MenuManager.EnableTypes.Enable, false);
				// A time scale of 0 freezes time-based game updates while the restart message is
				// shown.
				Time.timeScale = 0f;
			}
		});
	}
}
