// The five minigames' preferences: a tutorial setting first, then settings that grow harder, each with its rewards.
// A code has at most six characters (the hint's six boxes); the voltage minigame has two meters.
using System.Collections.Generic;
using UnityEngine;

public static class MiniGameSettings
{
	public static void Build(Transform parent)
	{
		var fuses = SceneKit.Add<MGFusesPreferences>("MGFusesPreferences", parent);
		fuses.settings = new List<MGFusesPreferences.Settings>();
		// Difficulty d runs from 0 to 4; at d = 4 the fuses reach 6 sockets, 11 fuses, 6 colours
		// and 16 seconds, within the six sockets and twelve fuses MenuScene builds.
		for (int d = 0; d < 5; d++)
			fuses.settings.Add(new MGFusesPreferences.Settings
			{
				tutorial = d == 0, socketCount = 2 + d, fuseCount = 3 + 2 * d, colorCount = 2 + d, time = 20 - d, rewards = Rewards(d),
			});

		var codeLock = SceneKit.Add<MGCodeLockPreferences>("MGCodeLockPreferences", parent);
		codeLock.settings = new List<MGCodeLockPreferences.Settings>();
		for (int d = 0; d < 5; d++)
			codeLock.settings.Add(new MGCodeLockPreferences.Settings
			{
				tutorial = d == 0, numbersCount = 3 + d % 2, specialCharCount = (d + 1) / 2, time = 20 - d, rewards = Rewards(d),
			});

		var chip = SceneKit.Add<MGDestroyChipPreferences>("MGDestroyChipPreferences", parent);
		chip.settings = new List<MGDestroyChipPreferences.Settings>();
		for (int d = 0; d < 5; d++)
			chip.settings.Add(new MGDestroyChipPreferences.Settings
			{
				tutorial = d == 0, chipCount = 3 + d, activeChipCount = 1 + d / 2, speed = 1f + 0.25f * d, time = 20f - d, rewards = Rewards(d),
			});

		var voltage = SceneKit.Add<MGVoltageStabilizationPreferences>("MGVoltageStabilizationPreferences", parent);
		voltage.settings = new List<MGVoltageStabilizationPreferences.Settings>();
		for (int d = 0; d < 5; d++)
		{
			var meters = new MGVoltageStabilizationPreferences.VoltageMeterSettings[2];   // one for each meter
			for (int i = 0; i < meters.Length; i++)
				meters[i] = new MGVoltageStabilizationPreferences.VoltageMeterSettings { barSize = 0.3f - 0.03f * d, pointerSpeedUp = 0.5f + 0.1f * d, pointerSpeedDown = 0.4f + 0.1f * d };
			voltage.settings.Add(new MGVoltageStabilizationPreferences.Settings
			{
				tutorial = d == 0, barSpeedUp = 0.1f + 0.02f * d, barSpeedDown = 0.08f + 0.02f * d, time = 20 - d, voltageMeters = meters, rewards = Rewards(d),
			});
		}

		var wire = SceneKit.Add<MGCutWirePreferences>("MGCutWirePreferences", parent);
		wire.settings = new List<MGCutWirePreferences.Settings>();
		for (int d = 0; d < 5; d++)
			wire.settings.Add(new MGCutWirePreferences.Settings
			{
				tutorial = d == 0, wireCount = 3 + d, time = 20f - d, rewards = Rewards(d),
			});
	}

	// Coins always; from the third setting on, a second reward of time or money.
	static MiniGame.Reward[] Rewards(int difficulty)
	{
		// Coins grow by 10 per step: d = 2 gives 40 coins and 7 seconds, d = 3 gives 50 coins and
		// 1 money, and d = 4 gives 60 coins and 9 seconds.
		var coins = new MiniGame.Reward { type = MiniGame.RewardType.Coins, value = 20 + 10 * difficulty };
		if (difficulty < 2)
			return new[] { coins };
		var second = difficulty % 2 == 0
			? new MiniGame.Reward { type = MiniGame.RewardType.Time, value = 5 + difficulty }
			: new MiniGame.Reward { type = MiniGame.RewardType.Money, value = 1 };
		return new[] { coins, second };
	}
}
