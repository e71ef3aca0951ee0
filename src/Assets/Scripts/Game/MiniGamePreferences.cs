/*
 * Decides which mini-games the player may start by comparing the saved rank in GameSettings with a
 * minimum rank for each game. While Controller.Count is above zero, fuses and wire cutting are
 * never offered, and code lock, chip destruction and voltage stabilization are checked against the
 * separate console thresholds instead. isAnyAvailable combines the five checks, so it is true as
 * soon as one game passes.
 */
using UnityEngine;

public class MiniGamePreferences : Singleton<MiniGamePreferences>
{
    /// <summary>
    /// Minimum ranks used instead of the matching rank fields while Controller.Count is above zero.
    /// </summary>
    public int consoleRankCodeLock;
    public int consoleRankDestroyChip;

    public int consoleRankVoltageStabilization;

    /// <summary>
    /// The minimum rank is inclusive: with the default 2, a saved rank of 2 unlocks fuses and a
    /// rank of 1 does not.
    /// </summary>
    public int rankFuses = 2;

    public int rankCodeLock = 2;

    public int rankDestroyChip = 2;

    public int rankVoltageStabilization = 2;

    public int rankCutWire = 2;

    public bool isFusesAvailable
    {
        get
        {
            // Pokud to hra hraje– pres konzoli, zakaz
            if (Controller.Count > 0) return false;

            return Singleton<GameSettings>.Instance.data.rank >= rankFuses;
        }
    }

    public bool isCodeLockAvailable
    {
        get
        {
            // Pokud to hra hraje– pres konzoli, pouzij separatni hodnotu
            if (Controller.Count > 0)
                return (int) Singleton<GameSettings>.Instance.data.rank >= consoleRankCodeLock;

            return Singleton<GameSettings>.Instance.data.rank >= rankCodeLock;
        }
    }

    public bool isDestroyChipAvailable
    {
        get
        {
            // Pokud to hra hraje– pres konzoli, pouzij separatni hodnotu
            if (Controller.Count > 0)
                return (int) Singleton<GameSettings>.Instance.data.rank >= consoleRankDestroyChip;

            return Singleton<GameSettings>.Instance.data.rank >= rankDestroyChip;
        }
    }

    public bool isVoltageStabilizationAvailable
    {
        get
        {
            // Pokud to hra hraje– pres konzoli, pouzij separatni hodnotu
            if (Controller.Count > 0)
                return (int) Singleton<GameSettings>.Instance.data.rank >= consoleRankVoltageStabilization;

            return Singleton<GameSettings>.Instance.data.rank >= rankVoltageStabilization;
        }
    }

    public bool isCutWireAvailable
    {
        get
        {
            // Pokud to hra hraje– pres konzoli, zakaz
            if (Controller.Count > 0) return false;

            return Singleton<GameSettings>.Instance.data.rank >= rankCutWire;
        }
    }

    public bool isAnyAvailable
    {
        get
        {
            // Evaluated left to right with short-circuiting, so the later getters are skipped once
            // one of them returns true.
            return isFusesAvailable
                   || isCodeLockAvailable
                   || isVoltageStabilizationAvailable
                   || isDestroyChipAvailable
                   || isCutWireAvailable;
        }
    }
}
