using System.Collections.Generic;
using UnityEngine;

//статистика пройденных миссий 
//метод принимает значение ивента (в данный момент значение равно индексу последнего мира + 1) в соотв с таблицей

namespace Statistics
{
    public static class StatisticMission
    {
        public static void SetMissionComplete(int mission)
        {
            Debug.LogFormat("отправлен ивент - миссия {0} завершена",mission);
            Dictionary<string, object> data = new Dictionary<string, object>() { {StatisticsEventkey.Done.ToString(), mission.ToString()} };
            StatisticsSender.SendEvent(StatisticsEventType.Mission, data);
        }
    }
}
