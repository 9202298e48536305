/*
 * Internal contract for a game condition that is initialised from named integer parameters,
 * advanced by tick, and reports its remaining steps.
 */
using System.Collections.Generic;

internal interface IGameCondition
{
	void init(Dictionary<string, int> param);

	void tick();

	int GetRemainingSteps();
}
