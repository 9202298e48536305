/*
 * Abstract base for game-play controllers bound to the MVC.Game model; subclasses must supply
 * setup, per-tick updates, step and move counts, and pause and resume.
 */
using System.Collections.Generic;
using UnityEngine;

public abstract class GamePlayController : thelab.mvc.Controller<MVC.Game>, IGameCondition {
	
	protected GamePlayController () {
	}
	
	/// <summary>
	/// Settings arrive as integer values keyed by name.
	/// </summary>
	public abstract void init (Dictionary<string, int> param);
	public abstract void tick();
	public abstract int GetRemainingSteps();
	public abstract int GetTotalMoves();
	public abstract void Pause (float delay);
	public abstract void Resume (float delay);
}
