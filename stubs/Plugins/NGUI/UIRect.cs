// Stands in for NGUI's UIRect: the base of widgets and panels, caching their transform.
using UnityEngine;

/// <summary>
/// Base of everything NGUI draws: widgets and panels.
/// </summary>
public abstract class UIRect : MonoBehaviour
{
	private Transform mTrans;

	/// <summary>
	/// The rectangle's own transform, looked up once.
	/// </summary>
	public Transform cachedTransform
	{
		get
		{
			if (this.mTrans == null)
			{
				this.mTrans = this.transform;
			}
			return this.mTrans;
		}
	}

	/// <summary>
	/// The rectangle's own alpha, from 0 to 1.
	/// </summary>
	public abstract float alpha { get; set; }
}
