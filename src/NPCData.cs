using System.Collections;

public class NPCData : SavableArrayList
{
    protected override void SetList()
    {
        foreach (object item in saveData)
        {
            Hashtable data = item.ToHashtable();
            SetData(data);
        }
    }

    private void SetData(Hashtable _saveData)
    {
        // An entry whose Type gives no NPC is skipped without error.
        NPC nPC = Manager<GameManager>.Instance.GetNPC((NPC.NPCType)HandleData.StringToInt(0, _saveData.Get("Type")));
        if (nPC != null)
        {
            nPC.SetData(_saveData);
        }
    }

    public override ArrayList GetList()
    {
        // Cleared first, so repeated saves do not pile up old entries.
        this.saveData.Clear();
        foreach (NPC value in Manager<GameManager>.Instance.NPCs.Values)
        {
            this.saveData.Add(value.GetData());
        }
        return base.GetList();
    }
}
