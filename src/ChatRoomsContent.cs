/*
 * Fills a scroll list with chat rooms once the chat manager is connected and has channel
 * information. Enable starts the UpdateContent coroutine and Disable stops it, so leaving the view
 * mid-load abandons the wait. The coroutine connects if needed, requests channels, waits a bounded
 * time for room info, then rebuilds the list.
 */
using System.Collections;
using UnityEngine;

public class ChatRoomsContent : ScrollViewUIObject<ChatRoomField>
{
    private Coroutine updateContentRoutine;

    public override void Enable()
    {
        base.Enable();
        updateContentRoutine = StartCoroutine(UpdateContent());
    }

    public override void Disable()
    {
        // Guards against Disable running when Enable never started a routine.
        if(updateContentRoutine != null)
            StopCoroutine(updateContentRoutine);
        updateContentRoutine = null;
        base.Disable();
    }

    public override void Refresh()
    {
        scrollViewList.ObjectPool.HandleAction(o => ((ChatRoomField)o).Refresh());
    }

    private IEnumerator UpdateContent()
    {
        yield return new WaitForEndOfFrame();

        if(!Manager<ChatManager>.Instance.IsConnected)
        {
            Manager<ChatManager>.Instance.Connect();

            yield return new WaitForSeconds(1.5f);

            // Polls once per frame until connected; a connection error shows feedback and ends the
            // load.
            while(!Manager<ChatManager>.Instance.IsConnected)
            {
                if(Manager<ChatManager>.Instance.HasConnectionError)
                {
                    Manager<ChatManager>.Instance.HandleError(FeedbackMessage.MessageTypes.IrcConnectionError);
                    yield break;
                }

                else if(Manager<ChatManager>.Instance.HasNicknameError)
                    Manager<ChatManager>.Instance.HandleNicknameError(FeedbackMessage.MessageTypes.IrcNicknameError);

                else
                    yield return 0;
            }
        }

        Manager<ChatManager>.Instance.GetChannels();

        yield return new WaitForSeconds(1.5f);

        float initTime = Time.realtimeSinceStartup;
        float elapsed = 0;

        // Stops waiting once no room lacks channel info or ten real seconds pass; for example, a
        // room that never answers ends the wait when elapsed reaches 10. realtimeSinceStartup
        // ignores time scale.
        while(elapsed < 10 && Manager<ChatManager>.Instance.ChatRooms.Find(r => !r.ChannelInfoReceived) != null)
        {
            elapsed = Time.realtimeSinceStartup - initTime;

            yield return 0;
        }

        // If no room answered, an error is shown; otherwise only rooms with info get a field, so
        // partial answers still fill the list.
        if(Manager<ChatManager>.Instance.ChatRooms.FindAll(r => r.ChannelInfoReceived).IsEmpty())
            Manager<ChatManager>.Instance.HandleError(FeedbackMessage.MessageTypes.IrcChannelError);

        else
        {
            if(Manager<MenuManager>.Instance.Messages.Assigned)
                Manager<MenuManager>.Instance.Messages.Current.Close();

            scrollViewList.Reset();

            Manager<ChatManager>.Instance.ChatRooms.HandleAction(r => r.ChannelInfoReceived, 
                
                r => scrollViewList.Add(f => f.Enable(), f => ((ChatRoomField)f).UpdateInformation(r)));

            if(initialized)
                scrollViewList.RefreshContent();
        }
    }
}
