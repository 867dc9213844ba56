/*
 * Shows one chat room's messages in a scroll view and sends new messages from an input field.
 * Initialize creates MaxMessages message fields once. Refresh fills them from the room set by
 * UpdateRoom and hides the rest. Scrolling to the newest message goes through
 * scrollViewTargetPosition, which Update eases toward each frame; Vector3.zero in that field means
 * there is no target. A coroutine rechecks every frame whether sending is allowed, and Submit and
 * OnChange update the input after each send or edit.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ChatRoomContent : UIObject
{
	[SerializeField]
	private GameObject chatMessageFieldPrefab;

	private UIScrollView scrollView;

	private UITable table;

	private ChatRoom chatRoom;

	private Button submitButton;

	private UIInput messageInput;

	private Vector3 scrollViewTargetPosition = Vector3.zero;

	private float lastMessageTime;

	private UISprite messageBackgroundSprite;

	private int baseBackgroundHeight;

	private UISprite messageBorderSprite;

	private int baseBorderHeight;

	private Coroutine coroutine;

	private List<ChatMessageField> messages = new List<ChatMessageField>();

	public override void InitializeBase()
	{
		base.InitializeBase();
		cachedTransforms.Add("Table", CachedTransform.FindChild("Chat/ChatPanel/Table"));
		submitButton = CachedTransform.FindChild("InputPanel/SubmitButton").GetComponent<Button>();
		messageInput = CachedTransform.FindChild("InputPanel/MessageInput").GetComponent<UIInput>();
		scrollView = CachedTransform.FindChild("Chat/ChatPanel").GetComponent<UIScrollView>();
		table = cachedTransforms["Table"].GetComponent<UITable>();
		messageBackgroundSprite = CachedTransform.FindChild("InputPanel/MessageInput/Background").GetComponent<UISprite>();
		messageBorderSprite = CachedTransform.FindChild("InputPanel/MessageInput/Border").GetComponent<UISprite>();
		// Stores the sprite height without the text's printed height, in sprite units, so OnChange
		// can add the current text height back. Example: height 60 with text 20 at scale 1 gives
		// 40; text growing to 45 makes the sprite 85.
		baseBackgroundHeight = messageBackgroundSprite.height - Mathf.RoundToInt(messageInput.label.printedSize.y / messageBackgroundSprite.cachedTransform.localScale.y);
		baseBorderHeight = messageBorderSprite.height - Mathf.RoundToInt(messageInput.label.printedSize.y / messageBorderSprite.cachedTransform.localScale.y);
	}

	protected override void Initialize()
	{
		base.Initialize();
		// Refresh indexes this list up to MaxMessages, so this many fields must exist first.
		InitializeObjects(messages, Manager<ChatManager>.Instance.MaxMessages, chatMessageFieldPrefab, cachedTransforms["Table"], default(Vector3));
	}

	public override void Enable()
	{
		base.Enable();
		scrollView.ResetData();
		scrollView.panel.cachedTransform.localPosition = Vector3.zero;
		scrollView.panel.clipOffset = Vector2.zero;
		Refresh();
		scrollViewTargetPosition = Vector3.zero;
		ScrollToBottom(true);
		// Backdating the last send by exactly the wait lets the first message go out as soon as
		// any time has passed.
		lastMessageTime = Time.realtimeSinceStartup - Manager<ChatManager>.Instance.TimeBetweenMessages;
		// Unity won't start a coroutine on an inactive GameObject, so the check only starts here
		// when the object is active; Submit starts it later if the handle is still null.
		if (base.gameObject.activeInHierarchy)
		{
			coroutine = StartCoroutine(SpamProtection());
		}
	}

	private IEnumerator SpamProtection()
	{
		while (Enabled)
		{
			UpdateMessageAllowed();
			yield return 0;
		}
		// Clearing the handle lets Submit see that the loop has ended and start it again.
		coroutine = null;
	}

	private void UpdateMessageAllowed()
	{
		// Sending needs non-empty, valid text and strictly more than TimeBetweenMessages seconds
		// since the last send.
		bool canSend = !string.IsNullOrEmpty(messageInput.value) && messageInput.value.IsValidMessage() && Time.realtimeSinceStartup - lastMessageTime > Manager<ChatManager>.Instance.TimeBetweenMessages;
		submitButton.UpdateState((!canSend) ? Button.States.Inactive : Button.States.Active);
	}

	public override void Refresh()
	{
		for (int i = 0; i < Manager<ChatManager>.Instance.MaxMessages; i++)
		{
			// Fields past the room's message count are disabled; messages beyond MaxMessages are
			// not shown.
			if (chatRoom != null && chatRoom.Messages.Count > i)
			{
				messages[i].UpdateInformation(chatRoom.Messages[i]);
			}
			else
			{
				messages[i].Disable();
			}
		}
		table.Reposition();
		ScrollToBottom();
	}

	private void Update()
	{
		// A touch on the screen cancels auto-scrolling so the user's drag wins.
		if (!Manager<GameManager>.Instance.InputSystem.TouchingScreen())
		{
			if (Manager<GameManager>.Instance.InputSystem.TouchEnded() && scrollView.isPressed)
			{
				scrollViewTargetPosition = Vector3.zero;
				// Releasing a press on the scroll view also cancels the target and clears the
				// first touch slot.
				Manager<GameManager>.Instance.InputSystem.Touches[0] = null;
			}
			else if (scrollViewTargetPosition != Vector3.zero && scrollView.transform.localPosition.y < scrollViewTargetPosition.y)
			{
				// Moves 6 × deltaTime of the remaining distance each frame, so it slows near the
				// target. Example: 100 units left at 60 fps moves 10.
				scrollView.MoveRelative(new Vector3(0f, (scrollViewTargetPosition.y - scrollView.transform.localPosition.y) * 6f * Time.deltaTime, 0f));
				if (scrollView.transform.localPosition.y >= scrollViewTargetPosition.y)
				{
					scrollViewTargetPosition = Vector3.zero;
				}
			}
		}
		else
		{
			scrollViewTargetPosition = Vector3.zero;
		}
	}

	private void ScrollToBottom(bool instant = false)
	{
		// Bounds are refreshed first so the rows just placed by Reposition count.
		scrollView.InvalidateBounds();
		if (!scrollView.isDragging && scrollView.shouldMoveVertically)
		{
			Bounds bounds = NGUIMath.CalculateRelativeWidgetBounds(scrollView.transform);
			// The target is only computed when the user isn't dragging and the content is taller
			// than the panel; it comes from the content bounds and the panel height.
			scrollViewTargetPosition = new Vector3(0f, 0f - (bounds.min.y + bounds.max.y) - scrollView.panel.height, 0f);
			if (instant)
			{
				scrollView.MoveRelative(new Vector3(0f, scrollViewTargetPosition.y - scrollView.transform.localPosition.y, 0f));
				scrollViewTargetPosition = Vector3.zero;
			}
			else if (scrollView.transform.localPosition.y >= scrollViewTargetPosition.y || (chatRoom.Messages.Count > 1 && !messages[chatRoom.Messages.Count - 2].IsVisible(scrollView)))
			{
				scrollViewTargetPosition = Vector3.zero;
			}
		}
	}

	public void ForceFocus()
	{
		messageInput.isSelected = true;
	}

	public void UpdateRoom(ChatRoom chatRoom)
	{
		this.chatRoom = chatRoom;
	}

	public void Submit()
	{
		if (submitButton.IsActive)
		{
			// Sends the word-filtered label text, not the raw input value.
			chatRoom.Send(Manager<ChatManager>.Instance.WordFilter.Process(messageInput.label.text));
			if (coroutine == null)
			{
				coroutine = StartCoroutine(SpamProtection());
			}
			messageInput.RemoveFocus();
			// The send time is stamped before the input is cleared; OnChange then sets the button
			// inactive and shrinks the sprites back.
			lastMessageTime = Time.realtimeSinceStartup;
			messageInput.value = string.Empty;
			OnChange();
		}
	}

	public void Previous()
	{
		chatRoom.ExitRoom();
		CachedTransform.parent.GetComponent<ChatTab>().UpdateTab("ChatRoomsContent");
	}

	public void OnChange()
	{
		UpdateMessageAllowed();
		messageBackgroundSprite.height = baseBackgroundHeight + Mathf.RoundToInt(messageInput.label.printedSize.y / messageBackgroundSprite.cachedTransform.localScale.y);
		messageBorderSprite.height = baseBorderHeight + Mathf.RoundToInt(messageInput.label.printedSize.y / messageBorderSprite.cachedTransform.localScale.y);
	}

	public override void Clear()
	{
	}
}
