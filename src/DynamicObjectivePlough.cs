/*
 * Offers a ploughing objective whenever ploughing equipment is usable, then builds and saves it
 * with only an amount, stored under "Amount".
 */
using UnityEngine;

using System;
using System.Collections;

[Serializable]
public class DynamicObjectivePlough : DynamicObjective
{
	//	=================================================
	//	Private
	//	=================================================

    [SerializeField]
	private int[] amountRange = new int[] { 1, 10 };

    //	=================================================
    //	Public
    //	=================================================

    public int[] AmountRange { get { return this.amountRange; } set { this.amountRange = value; } }

    /// <summary>
    /// The base IsAvailable is not called, so usable ploughing equipment alone decides.
    /// </summary>
    public override bool IsAvailable(NPC.NPCType npcType)
    {
        return IsEquipmentUsable(ItemEquipmentData.Actions.Ploughing);
    }

    #region Create

    public override Objective CreateObjective(Hashtable data = null)
    {
        this.objective = base.CreateObjective(data);
        // With no data the amount is random. Random.Range with ints excludes the upper bound, so
        // {1, 10} gives 1 to 9.
        this.objective.Amount = data != null ? HandleData.StringToInt(0, data.Get("Amount")) : UnityEngine.Random.Range(this.amountRange[0], this.amountRange[1]);

        return this.objective;
    }

    #endregion
        
	#region Data

    public override Hashtable GetData()
    {
        this.saveData.Set("Amount", this.objective.Amount);
        
        return base.GetData();
    }

    #endregion
}
