/*
 * Manages entities through the shared object system and adds a lookup of them by category. After
 * the base setup, Initialize groups the resource components by category once. One GetCategories
 * overload searches those resource components with a predicate, while the other counts live
 * objects that are past their Start state. CreateEntity forwards to the base creation, and
 * HandleInactivity spawns rocks in proportion to the days since the last load.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;
using Pathfinding;

public class EntitySystem : ObjectSystem<Entity> {

	// Object categories
	private Dictionary<Entity.Categories, List<Entity>> categories = new Dictionary<Entity.Categories, List<Entity>>();
	
	//-------------------- Properties ---------------------//
	  //------------------ Public ------------------//
	  public Dictionary<Entity.Categories, List<Entity>> Categories { get { return categories; } }
	
	public override void Initialize( ObjectResources<Entity> _resources ) {
		base.Initialize(_resources);
		
		FillEntities();
	}
	
	//-------------------- Saving and loading ---------------------//
	public override void NewGame() {
		base.NewGame();
	}
	
	//-------------------- Category Methods ---------------------//
  /**
    * Fill all the dictionaries needed for all categories
    */
  public void FillEntities() {
    List<Entity> categoryEntities = new List<Entity>();
    
    foreach( KeyValuePair<string, ObjectResourceData<Entity>> entity in resources.Objects ) {
      categoryEntities.Add(entity.Value.Component);
    }
    
    // Every enum value gets a key, even if its list is empty, so lookups by any category cannot
    // miss. A second call would throw, because Dictionary.Add rejects keys that already exist.
    foreach (Entity.Categories category in Enum.GetValues(typeof(Entity.Categories))) {
		categories.Add(category, categoryEntities.FindAll(o => { return o.Category == category; }));
	}
  }
  
  /**
    * Return array of active Entity categories. If check List is given, only check those categories
    */
  public List<Entity.Categories> GetCategories(Predicate<Entity> match, List<Entity.Categories> checkList = null) {
	List<Entity.Categories> categories = new List<Entity.Categories>();
	  
	// An empty check list, as IsEmpty judges it, means every category key is checked.
	if(checkList.IsEmpty()) checkList = new List<Entity.Categories>(this.categories.Keys);
	
	foreach(Entity.Categories category in checkList) {
		// A null match accepts each checked category. Otherwise a category is kept when at least
		// one resource component in it matches, since Find returns null when none does.
		if(match == null || this.categories[category].Find(match) != null) {
			categories.Add(category);	
		}
	}
	
	return categories;
  }

  public Dictionary<Entity.Categories, int> GetCategories(List<Entity.Categories> checkList = null) {
    Dictionary<Entity.Categories, int> categories = new Dictionary<Entity.Categories, int>();
    
    if(checkList.IsEmpty()) checkList = new List<Entity.Categories>(this.categories.Keys);
    
    foreach(Entity.Categories _category in checkList) {
		// Counts live objects, not resource components. With three Rock entities of which two are
		// past Start, Rock maps to 2, and categories with no such entity are left out.
		List<Entity> matches = objects.FindAll(e => e.Category == _category && e.State > Entity.States.Start);
		if(matches.IsFilled()) categories.Add(_category, matches.Count);
    }
    
    return categories;
  }
	
	/*
   * =================================================
   *  CREATE
   * =================================================
   */
	public GameObject CreateEntity( string id, int x, int y, int layer = 0, bool fromData = false ) {
		return CreateObject(id, x, y, layer, fromData);
	}
	
	//-------------------- SPAWNING ---------------------//
	/*
	 * -------------- INACTIVITY ---------------
	 */
	public void HandleInactivity() {
		if( !TimeData.IsToday(HandleData.LastLoadDate) ) {
			// create 10 rocks for every day inactive
			int numberOfRocks = TimeData.GetDaysElapsed(HandleData.LastLoadDate, TimeData.DateAndTime) * Constants.RANDOM_STONES_PER_DAY;
			CreateObjects(numberOfRocks.Max(Constants.MAX_RANDOM_STONES_SPAWNED), "SpawnRock", 0, e => { return e.Category == Entity.Categories.Rock; }, Constants.MAX_RANDOM_STONES_AVAILABLE, e => { return e.Component.Category == Entity.Categories.Rock; });
		}
	}
}
