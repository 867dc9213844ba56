/*
 * Creates holes through the shared object system and buries each new hole, whether it is made
 * directly or from saved data. Only holes holding no buried item are saved.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class HoleSystem : ObjectSystem<Hole> {
	
	/*
  	* =================================================
  	*  CREATE
  	* =================================================
  	*/
	public Hole CreateHole( string id, int x, int y, int layer = 0, bool fromData = false, bool ignoreAudio = false) {
		Hole hole = CreateObject(id, x, y, layer, fromData).GetComponent<Hole>();
		hole.BuryHole(ignoreAudio);
		return hole;
	}
	
	protected override GameObject CreateObject( Hashtable data ) {
		GameObject hole = base.CreateObject(data);
		hole.GetComponent<Hole>().BuryHole(false);
		
		return hole;
	}
	
	protected override ArrayList GetList() {
      components.Clear();
      
      // Kept holes are written at indices 0, 1, 2 and so on, with no gaps left for skipped ones.
      List<Hole> activeHoles = objects.FindAll(h => h.BuriedItem == null);
      for(int i = 0; i < activeHoles.Count; ++i) {
        components.Set(i, activeHoles[i].GetData());
      }
      
      return components;
    }
}
