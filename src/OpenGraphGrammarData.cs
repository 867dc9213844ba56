/*
 * Pairs an action with its past-tense verb. The action constructor uses the lowercased action name
 * as the verb, so Catch gives "catch".
 */
using UnityEngine;
using System;

[Serializable]
public class OpenGraphGrammarData
{
	public OpenGraph.GraphAction Action;
	public string PastTense;

	public OpenGraphGrammarData()
	{

	}

	public OpenGraphGrammarData(OpenGraph.GraphAction action)
	{
		this.Action = action;
		this.PastTense = action.ToString().ToLower();
	}
}
