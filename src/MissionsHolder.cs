/*
 * Builds a flat list of missions from per-type difficulty curves. GenerateMissions recreates the
 * list and asks GenerateMissionsOfType for 100 missions per type, sampling each type's curve at
 * indices 0 to 99. It then interleaves the types, so entry k * typeCount + j is the k-th mission
 * of type j. MissionData rounds coin targets up to a multiple of five, and prizes come from a
 * separate curve indexed by mission number.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MissionsHolder : ScriptableObject
{
    public List<MissionData> missions;
    public List<MissionType> missionTypes;
    public const int missionAmountPerType = 100;

    public AnimationCurve prizeCurve;

    public void GenerateMissions()
    {
        if(missions == null)
        {
            missions = new List<MissionData>();
        }
        else
        {
            missions.Clear();
        }

        List<List<MissionData>> missionsByType = new List<List<MissionData>>(); 

        foreach(MissionType type in missionTypes)
        {
            missionsByType.Add(GenerateMissionsOfType(type));
        }

        // Round-robin across types, e.g. with two types the order is A0, B0, A1, B1 and so on.
        for(int i = 0; i < missionAmountPerType; i++)
        {
            for(int j = 0; j < missionTypes.Count; j++)
            {
                missions.Add(missionsByType[j][i]);
            }
        }

        Debug.Log(string.Format("Se han generado {0} misiones.", missionAmountPerType * missionTypes.Count));

    }

    public int GetPrizeByMission(int m)
    {
        // The prize is the curve's value at mission index m, rounded to the nearest integer.
        return Mathf.RoundToInt(prizeCurve.Evaluate(m));
    }

    public static int RoundUp(int v)
    {
        // Integer division truncates, e.g. 12 gives 16 / 5 = 3 and so 15, while 15 stays 15.
        return 5 * ((v+4) / 5);
    }

    public List<MissionData> GenerateMissionsOfType(MissionType data)
    {
        List<MissionData> seq = new List<MissionData>();
        for(int i = 0; i < missionAmountPerType; i++)
        {
            seq.Add(new MissionData(data.type, Mathf.RoundToInt(data.curve.Evaluate(i))));
        }
        return seq;
    }
}

[Serializable]
public class MissionData
{
    public HistoryQuestType type;
    public int target;

    public MissionData(HistoryQuestType t, int amount)
    {
        type = t;
        target = amount;

        if(type == HistoryQuestType.GAIN_COINS)
        {
            // Only coin targets are rounded, after the curve value has already been rounded to an
            // integer.
            target = MissionsHolder.RoundUp(target);
        }
    }
}

[Serializable]
public class MissionType
{
    public HistoryQuestType type;
    public AnimationCurve curve;
    public Sprite icon;
    public string descriptionKey;
}
