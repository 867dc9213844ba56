/*
 * Tracks whether Initialize has run and exposes Label, which reads "[NO LABEL]" unless a subclass
 * overrides GetLabel.
 */
using UnityEngine;

public class BaseClass {
	protected bool initialized;
	public bool Initialized { get { return initialized; } }
	public string Label { get { return GetLabel(); } }
	
	public virtual void Initialize() {
		initialized = true;
	}

	protected virtual string GetLabel() {
		return "[NO LABEL]";
	}

	protected virtual void Register() {
	}
}
