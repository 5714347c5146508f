// Stand-in for the achievements and sign-in service (AchivementsHandler): keeps unlocked achievements and step counts, logs them, never signs in.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

public class AchivementsHandler : MonoBehaviour
{
	public static AchivementsHandler instance;

	readonly List<string> unlocked = new List<string>();
	readonly Dictionary<string, int> steps = new Dictionary<string, int>();

	public ReadOnlyCollection<string> Unlocked { get { return unlocked.AsReadOnly(); } }
	public ReadOnlyDictionary<string, int> Steps { get { return new ReadOnlyDictionary<string, int>(steps); } }

	void Awake()
	{
		if (instance != null && instance != this)
		{
			Destroy(gameObject);
			return;
		}
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void UnlockAchivement(string name)
	{
		if (unlocked.Contains(name)) return;
		unlocked.Add(name);
		Host.Log("achievements: unlocked " + name);
	}

	public void IncrementAchievement(string name, int steps = 1)
	{
		int total;
		this.steps.TryGetValue(name, out total);
		total += steps;
		this.steps[name] = total;
		Host.Log("achievements: " + name + " +" + steps + " = " + total);
	}

	public bool SignedIn() { return false; }

	public void SignIn() { Host.Log("achievements: sign-in requested (no service here, still signed out)"); }

	public void ShowAchievementsUI() { Host.Log("achievements: achievements screen requested (no service here)"); }
}
