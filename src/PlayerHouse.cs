/*
 * Tracks the player's house rooms: one RoomData per child of the scene's rooms object, kept in
 * child order. NewGame gives each room the starting floor and wall item at its index.
 * HandleInactivity adds cobwebs to rooms after days away. Saving and loading pass room data by
 * index. The constructor searches the scene, so the house hierarchy must be loaded before
 * PlayerHouse is created.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayerHouse : SavableArrayList {
    List<RoomData> roomData;

    List<string> startFloors,
                startWalls;

    public PlayerHouse() {
        roomData = new List<RoomData>();

        // Matched to rooms by index. NewGame reads one entry per room, so the three entries per
        // list must cover every room.
        startFloors = new List<string> {"FLOOR_OLDWOOD", "FLOOR_OLDSTONE", "FLOOR_VIP"};
        startWalls = new List<string> {"WALLPAPER_GREENGUNK", "WALLPAPER_MEDIEVAL2_DUNGEON_GRANITE", "WALLPAPER_VIP"};

        foreach (Transform room in GameObject.Find("AllInteriors/Playerhouse_Terrain/offset/rooms").transform)
            roomData.Add(new RoomData(room.FindChild("floor"), room.FindChild("walls")));
    }

    public List<RoomData> RoomData {
        get { return roomData; }
    }

    public void NewGame() {
        foreach (RoomData room in roomData) {
            room.FloorDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(startFloors[roomData.IndexOf(room)], false, false);
            room.WallDeployer = Manager<GameManager>.Instance.ItemSystem.CreateObject(startWalls[roomData.IndexOf(room)], false, false);
        }
    }

    public void HandleInactivity()
    {
        // Runs only when the last load was not today. The cobweb budget is the number of days
        // elapsed times the per-day constant, passed through Max together with the spawn cap.
        if (!TimeData.IsToday(HandleData.LastLoadDate))
        {
            int cobwebsToAdd = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * Constants.RANDOM_COBWEBS_PER_DAY;
            cobwebsToAdd = cobwebsToAdd.Max(Constants.MAX_RANDOM_COBWEBS_SPAWNED);

            List<Entity> cobwebs = Manager<GameManager>.Instance.EntitySystem.Objects.FindAll(o => o.Category == Entity.Categories.Cobweb);

            foreach (RoomData room in roomData) {
                // The cobwebs already inside each room are counted, so the room's spawn starts
                // from the per-room constant minus that count.
                List<Entity> currentCobwebs = cobwebs.FindAll(c => room.IsWithinBounds(c.CenterPosition));

                int spawnAmount = Constants.MAX_RANDOM_COBWEBS_PER_ROOM - currentCobwebs.Count;
                spawnAmount = spawnAmount.Max(cobwebsToAdd);

                if (spawnAmount.IsPositive()) {
                    Manager<GameManager>.Instance.EntitySystem.CreateObjects(spawnAmount, "SpawnCobweb", 1, spawnAmount, room.Bounds, new string[] {"COBWEB"});

                    // Each room's spawn is taken from the shared budget. Once the remainder is
                    // neutral, the method returns and later rooms get nothing.
                    cobwebsToAdd -= spawnAmount;
                    if (cobwebsToAdd.IsNeutral()) {
                        return;
                    }
                }
            }
        }
    }

    public RoomData GetRoomData(Vector3 position) {
        // Returns null when no room contains the position. If room bounds overlap, the first room
        // in list order is returned.
        return roomData.Find(r => r.IsWithinBounds(position));
    }

    protected override void SetList()
    {
        // Saved entry i goes to room i, so a save with more entries than there are rooms runs past
        // the list.
        for (int i = 0; i < saveData.Count; i++)
            roomData[i].SetData(saveData.GetHashtable(i));
    }

    public override ArrayList GetList()
    {
        // Written by room index, the same order SetList reads back.
        for (int i = 0; i < roomData.Count; i++)
            saveData.Set(i, roomData[i].GetData());
        
        return base.GetList();
    }
}
