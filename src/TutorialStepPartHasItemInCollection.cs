/*
 * A check part that looks up an item with the configured ID in the item system's Silo collection
 * and runs the step linked to ItemFound or ItemNotFound. The lookup happens once, before the
 * outcome loop. Every listed outcome whose test passes runs its step, so a duplicated outcome runs
 * twice.
 */
using System;
using UnityEngine;

public class TutorialStepPartHasItemInCollection : TutorialStepCheckPart
{
    public enum PossibleOutcomes
    {
        ItemFound,
        ItemNotFound,        
    }

    [SerializeField]
    private string id;

    public string ID
    {
        get { return this.id; }
        set { this.id = value; }
    }

    public override System.Array ReturnPossibleOutcomes()
    {
        return Enum.GetValues(typeof(PossibleOutcomes));
    }

    public override void Execute(bool priority)
    {
        // List.Find returns the first item whose ID equals id exactly, or null when none does.
        Item item = Manager<GameManager>.Instance.ItemSystem.Silo.Objects.Find(delegate(Item o) { return o.ID == this.id; });

        for (int i = 0; i < PossibleOutcomeNames.Count; i++)
        {
            switch((PossibleOutcomes)PossibleOutcomeNames[i])
            {
                        case PossibleOutcomes.ItemFound:                            
                            if (item != null)
                            {
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                            }

                            break;

                        case PossibleOutcomes.ItemNotFound:                            
                            if (item == null)
                            {
                                Manager<TutorialManager>.Instance.TutorialInfo.ExecuteStep(PossibleOutcomeValues[i]);
                            }

                            break;
            }            
        }
    }
}
