using UnityEngine;

/// <summary>
/// Button floater whose icon is an interaction prefab (from Prefabs/UI/Objects/Icons/Interaction)
/// placed under its "IconHolder" child; the icon's InteractionStates animate its states.
/// </summary>
public class AnimatedButtonFloater : ButtonFloater
{
	private InteractionStates interactionState;

	public override void InitializeBase()
	{
		base.InitializeBase();

		if (!cachedTransforms.ContainsKey("IconHolder"))
		{
			Transform iconHolder = CachedTransform.FindChild("IconHolder");
			cachedTransforms.Add("IconHolder", iconHolder != null ? iconHolder : CachedTransform);
		}
	}

	/// <summary>
	/// Instantiates the icon prefab under the icon holder, replacing any icon added before.
	/// </summary>
	public void AddInteractionObject(UnityEngine.Object interactionObject)
	{
		if (interactionObject == null)
		{
			return;
		}

		if (interactionState != null)
		{
			Destroy(interactionState.gameObject);
		}

		Transform interactionTransform = ((GameObject)Instantiate(interactionObject)).transform;
		interactionTransform.parent = cachedTransforms["IconHolder"];
		interactionTransform.localPosition = Vector3.zero;
		interactionTransform.localRotation = Quaternion.identity;
		interactionTransform.localScale = Vector3.one;

		interactionState = interactionTransform.GetComponent<InteractionStates>();

		if (interactionState != null)
		{
			interactionState.InitializeBase();
			interactionState.ResetState();
		}
	}
}
