/*
 * Counts how many callers have each situation open and sets the target frame rate to the highest
 * rate any open situation asks for. The static calls create one component on first use and pass
 * each call to it. Begin and End only change counts and set the dirty flag, and the next Update
 * works out the rate once.
 */
using UnityEngine;
using System.Collections.Generic;


public class FramerateManager : MonoBehaviour
{
	public enum Situation
	{
		UITransition,
		UIAnimation,
		GameTransition,
		Gameplay
	}


	/// <summary>
	/// Starts true, so the first Update applies a rate before any situation begins.
	/// </summary>
	bool dirty = true;

	/// <summary>
	/// Number of open Begin calls for each situation; a situation is active while its count is
	/// above zero.
	/// </summary>
	Dictionary<Situation, int> situations = new Dictionary<Situation, int>();


	// Singleton instance
	static FramerateManager instance = null;
	

	#region Singleton method

	public static void Initialize()
	{
		if(instance == null)
		{
			GameObject gameObject = new GameObject("FramerateManager");
			// AddComponent runs Awake straight away, so the dictionary is filled before the first
			// call uses it.
			instance = gameObject.AddComponent<FramerateManager>();
		}
	}

	public static void BeginSituation(Situation situation)
	{
		Initialize();
		instance.BeginSituationInternal(situation);
	}

	public static void EndSituation(Situation situation)
	{
		Initialize();
		instance.EndSituationInternal(situation);
	}

	#endregion

	//--------------------

	void Awake()
	{
		System.Array values = System.Enum.GetValues(typeof(Situation));
		foreach(var value in values)
		{
			situations.Add((Situation)value, 0);
		}
	}


	void Update()
	{
		if(dirty)
		{
			dirty = false;
			int desiredFrameRate = 0;

			System.Array values = System.Enum.GetValues(typeof(Situation));
			foreach(Situation situation in values)
			{
				// An inactive situation counts as 15, so the result is never below 15; with
				// UIAnimation and GameTransition both active, the highest value is 60.
				int desiredFrameRateForSituation = 15;
				if(situations[situation] > 0)
				{
					switch(situation)
					{
						case Situation.UITransition:
							desiredFrameRateForSituation = 60;
							break;

						case Situation.UIAnimation:
							desiredFrameRateForSituation = 30;
							break;

						case Situation.GameTransition:
							desiredFrameRateForSituation = 60;
							break;

						case Situation.Gameplay:
							desiredFrameRateForSituation = 30;
							break;
					}
				}

				if(desiredFrameRateForSituation > desiredFrameRate)
					desiredFrameRate = desiredFrameRateForSituation;
			}

			if(desiredFrameRate == 0)
				desiredFrameRate = 15;

			// The rate is applied only on Android and iOS players.
			if(Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
				Application.targetFrameRate = desiredFrameRate;
		}
	}

	#region Internal

	void BeginSituationInternal(Situation situation)
	{
		if(situations.ContainsKey(situation))
		{
			situations[situation]++;
			dirty = true;
		}
	}

	void EndSituationInternal(Situation situation)
	{
		if(situations.ContainsKey(situation))
		{
			int value = situations[situation] - 1;
			// A clamp at zero stops an extra End from leaving a negative count that would cancel a
			// later Begin.
			if(value < 0)
				value = 0;
			situations[situation] = value;
			dirty = true;
		}
	}

	#endregion
}
