/*
 * Sets the banner's title label to the entity's localized structure name at initialization, so it
 * needs a non-null entity.
 */
using UnityEngine;

public class NameBannerFloater : FloaterObject
{
	public override void Initialize (string _id, FloaterObjects.FloaterTypes _type, Entity _entity, Vector3 _worldPosition)
	{
		base.Initialize (_id, _type, _entity, _worldPosition);

		CachedTransform.FindChild ("BannerHolder/Title").GetComponent<UILabel> ().text = entity.Structure.LocalizedDisplayName;
	}
}
