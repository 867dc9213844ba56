/*
 * Wraps Unity's Debug logging at three severities. Each method writes the text unformatted, and
 * only when its editorOnly flag is true.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public static class RENVEVIATools
{
	public static void Log(string text, bool editorOnly, params System.Object[] args) {
		if(editorOnly) Debug.Log(text);
	}
	
	public static void LogWarning(string text, bool editorOnly, params System.Object[] args) {
		if(editorOnly) Debug.LogWarning(text);
	}
	
	public static void LogError(string text, bool editorOnly, params System.Object[] args) {
		if(editorOnly) Debug.LogError(text);
	}
}
