using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the client's updateable objects every frame (UpdateableMonoBehaviour registers itself
/// here), and owns the ticker and the energy refill that start with the game after login.
/// </summary>
public class GameLogic : SingletonAsComponent<GameLogic>
{
	public static GameLogic Instance
	{
		get { return _Instance; }
	}

	private List<IUpdateableObject> updateableObjects = new List<IUpdateableObject>();

	private TickerUpdater tickerUpdater;

	private PlayerEnergyUpdater energyUpdater;

	public void Initialize()
	{
		if (tickerUpdater == null)
			tickerUpdater = gameObject.AddComponent<TickerUpdater>();
		if (energyUpdater == null)
			energyUpdater = gameObject.AddComponent<PlayerEnergyUpdater>();
	}

	private void OnApplicationPause(bool paused)
	{
		GameServices.AppState.OnApplicationPause(paused);
	}

	public void RegisterUpdateableObject(IUpdateableObject obj)
	{
		if (!updateableObjects.Contains(obj))
			updateableObjects.Add(obj);
	}

	public void DeregisterUpdateableObject(IUpdateableObject obj)
	{
		updateableObjects.Remove(obj);
	}

	private void Update()
	{
		float dt = Time.deltaTime;
		foreach (IUpdateableObject obj in updateableObjects.ToArray())
		{
			obj.OnUpdate(dt);
		}
	}

	public void QueueMessage(string message, bool instant)
	{
		if (tickerUpdater != null)
			tickerUpdater.QueueMessage(message, instant);
	}

	public void CloseTicker()
	{
		if (tickerUpdater != null)
			tickerUpdater.CloseTicker();
	}

	public void ForceCloseTicker()
	{
		if (tickerUpdater != null)
			tickerUpdater.ForceCloseTicker();
	}

	/// <summary>At logout: the ticker and the energy refill stop until the next Initialize.</summary>
	public void ClearAll()
	{
		if (tickerUpdater != null)
			Destroy(tickerUpdater);
		if (energyUpdater != null)
			Destroy(energyUpdater);
		tickerUpdater = null;
		energyUpdater = null;
	}
}
