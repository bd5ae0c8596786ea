/*
 * Builds enemy rows for krakens and flying saucers. The Build methods generate a random attack
 * timeline. They write it into a JSON node, with the attacks under "E" and a gap value under "l".
 * The Get...Row methods read such a node back, repeat its attack pattern ten more times along the
 * timeline, and hand the full list to a per-row generator wrapped in an EnemieRow. One shared
 * System.Random drives every random choice. The static instance is only set in Awake.
 */
using SimpleJSON;
using System.Collections.Generic;
using UnityEngine;

public class EnemiesManager : MonoBehaviour
{
    public static EnemiesManager instance;

    System.Random random = new System.Random();

    void Awake() => instance = this;

    //KRAKEN----------------------------------------------

    public BasicRow GetKrakenRow(JSONNode data, int row)
    {
        // The current world must have an ENEMIE row whose data is an EnemieRowData, otherwise this
        // cast throws.
        var enemieRowData = (EnemieRowData) TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
        var time = data["s"].AsFloat;
        var side = data["m"].AsInt;
        var rate = data["l"].AsFloat;
        var generator = new KrakenGenerator(row);
        generator.enemiesData = enemieRowData.enemies;

        var enemies = new List<EnemieAttackConfig>();
        var count = 0;
        // Each parsed attack gets a running index from count. At least one attack is required,
        // because the repeat loop below reads the last element.
        foreach (JSONNode attack in (JSONArray)data["E"])
        {
            enemies.Add(new KrakenAttackConfig(count, attack, generator));
            count++;
        }

        var dataSize = enemies.Count;

        // Appends ten copies of the original pattern, so the row holds eleven in all. Each copy is
        // offset by the last attack's spawn time plus its duration plus rate. For example, if the
        // last attack spawns at 6 with duration 3 and rate 1.5, the next copy's attacks are
        // shifted by 10.5. Copies are always taken from the first dataSize entries, never from
        // earlier copies.
        for (var i = 0; i < 10; i++)
        {
            var newTime = enemies[enemies.Count - 1].spawnTime + enemies[enemies.Count - 1].attackDuration + rate;
            var temp = new List<EnemieAttackConfig>();
            for (int j = 0; j < dataSize; j++)
            {
                temp.Add(new KrakenAttackConfig(count, enemies[j].eID, newTime + enemies[j].spawnTime, ((KrakenAttackConfig)enemies[j]).side, generator));
                count++;
            }
            enemies.AddRange(temp);
        }

        generator.SetEnemies(enemies);
        return new EnemieRow(row, generator, side);
    }

    public void GetKrakensForTime(ref List<EnemieAttackConfig> enemies, float rate, float duration)
    {
        // The first collision falls between 3 and 8 seconds. Later attacks follow back to back,
        // each after the previous one's duration plus rate, until the time passes the first
        // collision plus duration. The do-while always yields at least one attack, even with zero
        // duration.
        var time_to_collide = (float) random.NextDouble() * 5 + 3;
        var time_to_stop = time_to_collide + duration;
        do
        {
            var id = random.Next(0, 2);
            EnemieAttackConfig attack = new KrakenAttackConfig(time_to_collide, 0, id);
            enemies.Add(attack);
            time_to_collide += attack.attackDuration + rate;
        } while (time_to_collide < time_to_stop);
    }

    public void BuildKrakensRow(ref JSONNode json, float rate, float duration)
    {
        json["T"] = new JSONArray();
        var enemies = new List<EnemieAttackConfig>();
        GetKrakensForTime(ref enemies, rate, duration);
        foreach (EnemieAttackConfig attack in enemies)
        {
            json["E"].Add(attack.GetJSON());
        }

        var lastAttack = enemies[enemies.Count - 1];

        // Only the rate is stored under "l", and GetKrakenRow reads it back as the gap between
        // repeated patterns.
        var time = rate;
        json["l"] = new JSONData(time.ToString());
    }

    //OVNI------------------------------------------------

    public BasicRow GetOvnisRow(JSONNode data, int row)
    {
        var enemieRowData = (EnemieRowData)TerrainGenerator.instance.currentWorld.GetRowOfType(TerrainRowType.ENEMIE);
        var time = data["s"].AsFloat;
        var side = data["m"].AsInt;
        var rate = data["l"].AsFloat;
        var generator = new OvnisGenerator(row);
        generator.enemiesData = enemieRowData.enemies;

        var enemies = new List<EnemieAttackConfig>();
        var count = 0;
        foreach (JSONNode attack in (JSONArray)data["E"])
        {
            enemies.Add(new OvniAttackConfig(count, attack, generator));
            count++;
        }

        var dataSize = enemies.Count;

        // Uses the same repetition scheme as the kraken row, and each copy keeps its original
        // attack's x column.
        for (var i = 0; i < 10; i++)
        {
            var newTime = enemies[enemies.Count - 1].spawnTime + enemies[enemies.Count - 1].attackDuration + rate;
            var temp = new List<EnemieAttackConfig>();
            for (int j = 0; j < dataSize; j++)
            {
                temp.Add(new OvniAttackConfig(count, enemies[j].eID, newTime + enemies[j].spawnTime, ((OvniAttackConfig)enemies[j]).x, generator));
                count++;
            }
            enemies.AddRange(temp);
        }

        generator.SetEnemies(enemies);
        return new EnemieRow(row, generator, side);
    }

    public void GetOvnisForTime(ref List<EnemieAttackConfig> enemies, float minRate, float maxRate, float duration)
    {
        // The first arrival falls between 1 and 3 seconds, and the starting column is 0 to 7. Each
        // gap is drawn from minRate up to minRate + maxRate.
        var time_to_collide = (float)random.NextDouble() * 2 + 1;
        var time_to_stop = time_to_collide + duration;
        var x = random.Next(0, 8);
        float rate = 0;
        do
        {
            // The attack uses the current x, and only afterwards is the column for the next attack
            // chosen.
            EnemieAttackConfig attack = new OvniAttackConfig(time_to_collide, 0, x);
            rate = (float)random.NextDouble() * maxRate + minRate;
            var xTemp = random.Next(0, 8);
            // A new random column is kept if it differs. Otherwise it is shifted 2 to 4 away,
            // downward when x is 6 or more, so two consecutive attacks never share a column. For
            // example, x = 3 repeated with mult 2 gives 5, and x = 7 with mult 3 gives 4.
            if(Mathf.Abs(x - xTemp) > 0)
            {
                x = xTemp;
            }
            else
            {
                int mult = random.Next(2, 5);
                if (x >= 6) mult = -mult;
                x = Mathf.Clamp(xTemp + mult, 0, 8);
            }
            enemies.Add(attack);
            time_to_collide += rate;
        } while (time_to_collide < time_to_stop);
    }

    public void BuildOvnisRow(ref JSONNode json, float minRate, float maxRate, float duration)
    {
        json["T"] = new JSONArray();
        var enemies = new List<EnemieAttackConfig>();
        GetOvnisForTime(ref enemies, minRate, maxRate, duration);
        foreach (EnemieAttackConfig attack in enemies) { json["E"].Add(attack.GetJSON()); }
        var lastAttack = enemies[enemies.Count - 1];
        // The value stored as "l" is maxRate, not the drawn gaps, and GetOvnisRow uses it to space
        // the repeats.
        var time = maxRate;
        json["l"] = new JSONData(time.ToString());
    }
}
