using UnityEngine;

[System.Serializable]
public abstract class Action
{
	[SerializeField]
	public string type;
	//The cutscene time this action starts at.
	[SerializeField]
	public float time;
	//How long after the previous action ends this one starts.
	[SerializeField]
	public float delay;
	//How long the action runs.
	[SerializeField]
	public float maxTime;
	//The object the action acts on.
	[SerializeField]
	public Transform obj;

	public Action(string type)
	{
		this.type = type;
	}

	public virtual void Call(InGameCutscene scene)
	{
	}

	public abstract Action Clone();

	protected T BaseClone<T>() where T : Action, new()
	{
		T action = new T();
		action.type = type;
		action.time = time;
		action.delay = delay;
		action.maxTime = maxTime;
		action.obj = obj;
		return action;
	}

	protected static void Destroy(Object o)
	{
		Object.Destroy(o);
	}
}
