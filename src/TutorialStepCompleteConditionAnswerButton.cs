/*
 * Completes the step when a dialog answer event reports both the configured dialog type and NPC
 * type. objects[1] and objects[2] must be boxed ints, which are cast to those enums. A mismatch on
 * either one leaves the step untouched.
 */
using UnityEngine;

public class TutorialStepCompleteConditionAnswerButton : TutorialStepCompleteCondition
{
    [SerializeField]
    private Dialog.DialogTypes dialogType;

    public Dialog.DialogTypes DialogType
    {
        get { return this.dialogType; }
        set { this.dialogType = value; }
    }

    [SerializeField]
    private NPC.NPCType npcType;

    public NPC.NPCType NpcType
    {
        get { return this.npcType; }
        set { this.npcType = value; }
    }

    public override void CheckCompletion(params object[] objects)
    {
        if (!ConditionMatch(objects[0]))
        {
            return;
        }           

        Dialog.DialogTypes dialogType = (Dialog.DialogTypes)(int)objects[1];
        NPC.NPCType npcType = (NPC.NPCType)(int)objects[2];
        if (dialogType != this.dialogType)
        {
            return;
        }
        if (npcType != this.npcType)
        {
            return;
        }
            
        Step.CompletedCondition(this);
    }   
}
