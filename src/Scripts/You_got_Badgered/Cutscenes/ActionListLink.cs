/*
 * A serializable holder around one cutscene Action.
 */
using UnityEngine;

[System.Serializable]
public class ActionListLink
{
	[SerializeField]
	public Action body;

	public ActionListLink()
	{
	}

	public ActionListLink(Action body)
	{
		this.body = body;
	}
}
