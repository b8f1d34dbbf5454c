/*
 * User progress contract holding point, bonus, max level and silver totals, along with per-level
 * point and bonus lists. It has a data-updated callback plus load and save calls.
 */
using System;
using System.Collections.Generic;

public interface IUserInfo {
    #region variables

    int pointsTotal { get; set; }

    int bonusesTotal { get; set; }

    int levelMax { get; set; }

    int silver { get; set; }

    List<int> pointsPerLevel { get; set; }

    List<int> bonusesPerLevel { get; set; }

    /// <summary>
    /// Метод, триггерящий на обновление информации о юзере
    /// </summary>
    Action dataUpdated { get; set; }

    #endregion

    void LoadUserData();

	void SaveUserData ();
}
